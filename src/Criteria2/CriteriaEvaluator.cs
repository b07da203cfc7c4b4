/*
 * Evaluates spreadsheet-style criteria such as ">=10" or "<>abc" against values.
 * SplitOperatorPrefix, or ParseCriterionValue for a value with no operator, splits the criterion
 * into an operator string and a typed value: a number, a percentage divided by 100, a DateTime or
 * text. The Evaluate methods then compare a left and a right value under that operator. Each
 * dispatches on the TypeCode of both operands: numbers and DateTimes go to
 * CompareDoublesByOperator, with dates converted by SpreadsheetUtils.DateToDouble; mixed text,
 * number and Boolean pairs follow a fixed type order; the remaining pairs fall to one of the
 * case-insensitive string helpers, which report 1 or 0. The evaluators differ in wildcard use,
 * trimming, handling of ErrorValue and how null operands compare, while CompareObjects returns a
 * signed ordering value instead of a bool.
 */
using System;
using bcm;
using App.Spreadsheet3;
using Calc;
using App.Formulas3;
using App.Spreadsheet;
using Conversion;
using i;
namespace Criteria2
{
   internal class CriteriaEvaluator
   {
      /// <summary>
      /// Returns 1 when left op right holds and 0 otherwise, including for an unrecognised
      /// operator. Double.Epsilon is the smallest positive double, so "=" here holds in effect only
      /// for exact equality. The evaluators call it with a 0/1 emptiness flag and 0.0. Example:
      /// flag 1 with "&lt;&gt;" gives a difference of 1, which exceeds Epsilon, so the result is 1.
      /// </summary>
      internal static int CompareNumbersByOperator(System.Double left, System.Double right, System.String op)
      {
         switch(op){
         case "=":
            if(Math.Abs(left-right)<Double.Epsilon)
               return 1;
            break;
         case ">":
            if(left>right)
               return 1;
            break;
         case "<":
            if(left<right)
               return 1;
            break;
         case ">=":
            if(left>right||Math.Abs(left-right)<Double.Epsilon)
               return 1;
            break;
         case "<=":
            if(left<right||Math.Abs(left-right)<Double.Epsilon)
               return 1;
            break;
         case "<>":
            if(Math.Abs(left-right)>Double.Epsilon)
               return 1;
            break;
         }
         return 0;
      }

      /// <summary>
      /// Case-insensitive, culture-sensitive text test returning 1 or 0. right is the criterion.
      /// For "=", a criterion holding * or ? is first passed to TextComparer.CompareLike, where a 0 result
      /// counts as a match; plain equality is tried after that.
      /// </summary>
      internal static int CompareStrings(System.String left, System.String right, System.String op)
      {
         switch(op){
         case "=":
            // The pattern is tried only when the criterion contains * or ?. If the pattern does
            // not match, the literal comparison below still runs, so the criterion "a*" also
            // matches the text "A*" exactly.
            if(right.IndexOfAny(new Char[]{'*','?'})!=-1&&TextComparer.CompareLike(right,left,true)==0)
               return 1;
            if(String.Compare(left,right,true)==0)
               return 1;
            break;
         case ">":
            // The ordering operators never use wildcards. A criterion such as "b*" with ">" is
            // compared as literal text, culture-sensitive and ignoring case.
            if(String.Compare(left,right,true)>0)
               return 1;
            break;
         case "<":
            if(String.Compare(left,right,true)<0)
               return 1;
            break;
         case ">=":
            if(String.Compare(left,right,true)>=0)
               return 1;
            break;
         case "<=":
            if(String.Compare(left,right,true)<=0)
               return 1;
            break;
         case "<>":
            if(String.Compare(left,right,true)!=0)
               return 1;
            break;
         }
         return 0;
      }

      /// <summary>
      /// Runs the same tests as CompareStrings, except that the wildcard pass for "=" runs only
      /// when useWildcards is true. With it false, "a*" matches only text equal to "a*" ignoring
      /// case. Returns 1 or 0, and 0 for an unknown operator.
      /// </summary>
      internal static int CompareStringsWithLike(System.String left, System.String right, System.String op, System.Boolean useWildcards)
      {
         switch(op){
         case "=":
            if(useWildcards)
            {
               if(right.IndexOfAny(new Char[]{'*','?'})!=-1&&TextComparer.CompareLike(right,left,true)==0)
                  return 1;
            }
            if(String.Compare(left,right,true)==0)
               return 1;
            break;
         case ">":
            if(String.Compare(left,right,true)>0)
               return 1;
            break;
         case "<":
            if(String.Compare(left,right,true)<0)
               return 1;
            break;
         case ">=":
            if(String.Compare(left,right,true)>=0)
               return 1;
            break;
         case "<=":
            if(String.Compare(left,right,true)<=0)
               return 1;
            break;
         case "<>":
            if(String.Compare(left,right,true)!=0)
               return 1;
            break;
         }
         return 0;
      }

      /// <summary>
      /// Works like CompareStrings but first trims leading and trailing white space from left;
      /// right is used as given. Example: left " Apple ", right "apple", "=": after trimming,
      /// "Apple" equals "apple" ignoring case, giving 1, while a right of "apple " would not match.
      /// </summary>
      internal static int CompareTrimmedStrings(System.String left, System.String right, System.String op)
      {
         left=left.Trim();
         switch(op){
         case "=":
            if(right.IndexOfAny(new Char[]{'*','?'} )!=-1&&TextComparer.CompareLike(right,left,true)==0)
               return 1;
            if(String.Compare(left,right,true)==0)
               return 1;
            break;
         case ">":
            if(String.Compare(left,right,true)>0)
               return 1;
            break;
         case "<":
            if(String.Compare(left,right,true)<0)
               return 1;
            break;
         case ">=":
            if(String.Compare(left,right,true)>=0)
               return 1;
            break;
         case "<=":
            if(String.Compare(left,right,true)<=0)
               return 1;
            break;
         case "<>":
            if(String.Compare(left,right,true)!=0)
               return 1;
            break;
         }
         return 0;
      }

      /// <summary>
      /// Reduces a value to a number for the null branches of the evaluators. null gives 0, an
      /// ErrorValue 1, true/false 1/0, Int32 and Double their own value, empty text 0 and any other
      /// text 1. A DateTime gives SpreadsheetUtils.DateToDouble with date1904, and every other type
      /// gives 1. Text content is not parsed, so "5" and "abc" both become 1.
      /// </summary>
      internal static System.Double ToNumber(System.Object value, System.Boolean date1904)
      {
         if(value==null)
            return .0;
         if(value is ErrorValue)
            return 1.0;
         switch(Type.GetTypeCode(value.GetType())){
         case TypeCode.Boolean:
            if((System.Boolean)value)
               return 1.0;
            return 0.0;
         case TypeCode.Int32:
            return (System.Int32)value;
         case TypeCode.Double:
            return (System.Double)value;
         case TypeCode.String:
            System.String text=(System.String)value;
            // Only emptiness matters here. When the other side is null, "" and null both become 0
            // and compare equal.
            if(text=="")
               return 0.0;
            return 1.0;
         case TypeCode.DateTime:
            return SpreadsheetUtils.DateToDouble((System.DateTime)value,date1904);
         default:
            return 1.0;
         }
      }

      /// <summary>
      /// Three-way comparison that returns 0, 1 or -1 as a double. Equality again uses
      /// Double.Epsilon, so it is in effect exact. Example: (2.0, 3.0) gives -1.
      /// </summary>
      internal static System.Double CompareDoubles(System.Double left, System.Double right)
      {
         if(Math.Abs(left-right)<Double.Epsilon)
            return 0.0;
         if(left>right)
            return 1.0;
         return -1.0;
      }

      /// <summary>
      /// Orders two values. If either is an ErrorValue it is returned unchanged, with left checked
      /// first; otherwise the result is a double whose sign gives the order. Across types the order
      /// is fixed: Boolean above everything, text above Double and DateTime, and Double/DateTime
      /// pairs compared as numbers. ignoreCase affects only the text comparisons.
      /// </summary>
      internal static System.Object CompareObjects(System.Object left, System.Object right, System.Boolean date1904, System.Boolean ignoreCase)
      {
         System.Double leftNumber;
         System.Double rightNumber;
         if(left!=null&&left is ErrorValue)
            return left;
         if(right!=null&&right is ErrorValue)
            return right;
         if(left!=null && right!=null)
         {
            switch(Type.GetTypeCode(left.GetType())){
            case TypeCode.Boolean:
               switch(Type.GetTypeCode(right.GetType())){
               case TypeCode.Boolean:
                  // Two Booleans compare as 1 and 0, so true orders above false.
                  leftNumber=((System.Boolean)left)?1.0:0.0;
                  rightNumber=((System.Boolean)right)?1.0:0.0;
                  return CompareDoubles(leftNumber,rightNumber);
               case TypeCode.Double:
                  return 1.0;
               case TypeCode.DateTime:
                  return 1.0;
               case TypeCode.String:
                  return 1.0;
               default:
                  return 1.0;
               }
            case TypeCode.Decimal:
            case TypeCode.Int32:
            default:
               // Decimal, Int32 and every type without its own case compare by their ToString
               // forms using the culture-sensitive String.CompareTo, whose result can be any
               // signed value, not only -1/0/1. Example: Int32 10 against Int32 9 compares "10"
               // with "9" and gives a negative value, so 10 orders below 9.
               if(ignoreCase)
                  return (System.Double)(left.ToString().ToUpper().CompareTo(right.ToString().ToUpper()));
               return (System.Double)(left.ToString().CompareTo(right.ToString()));
            case TypeCode.Double:
               // A Double on the left orders below text and below any type other than Double or
               // DateTime (-1). Against a DateTime, the date is converted with DateToDouble so
               // both sides compare as numbers.
               switch(Type.GetTypeCode(right.GetType())){
               case TypeCode.Double:
                  leftNumber=(System.Double)left;
                  rightNumber=(System.Double)right;
                  return CompareDoubles(leftNumber,rightNumber);
               case TypeCode.DateTime:
                  leftNumber=(System.Double)left;
                  rightNumber=SpreadsheetUtils.DateToDouble((System.DateTime)right,date1904);
                  return CompareDoubles(leftNumber,rightNumber);
               default:
                  return -1.0;
               case TypeCode.String:
                  return -1.0;
               }
            case TypeCode.DateTime:
               switch(Type.GetTypeCode(right.GetType())){
               case TypeCode.Double:
                  leftNumber=SpreadsheetUtils.DateToDouble((System.DateTime)left,date1904);
                  return CompareDoubles(leftNumber,(System.Double)right);
               case TypeCode.DateTime:
                  leftNumber=SpreadsheetUtils.DateToDouble((System.DateTime)left,date1904);
                  rightNumber=SpreadsheetUtils.DateToDouble((System.DateTime)right,date1904);
                  return CompareDoubles(leftNumber,rightNumber);
               case TypeCode.String:
                  return -1.0;
               default:
                  return -1.0;
               }
            case TypeCode.String:
               // Text orders above Double and DateTime and below Boolean. Against other text or
               // any other type, the ToString forms are compared, upper-cased first when
               // ignoreCase is true.
               switch(Type.GetTypeCode(right.GetType())){
               case TypeCode.Double:
               case TypeCode.DateTime:
                  return 1.0;
               case TypeCode.Boolean:
                  return -1.0;
               }
               if(ignoreCase)
                  return (System.Double)(left.ToString().ToUpper().CompareTo(right.ToString().ToUpper()));
               return (System.Double)(left.ToString().CompareTo(right.ToString()));
            }
         }
         else
         {
            // Reached when either side is null. Both sides go through ToNumber, so null acts as 0.
            // Example: null against 0.0 gives 0, and null against "x" gives -1 because the text
            // becomes 1.
            System.Double leftValue=ToNumber(left,date1904);
            System.Double rightValue=ToNumber(right,date1904);
            if(leftValue==rightValue)
               return 0.0;
            return leftValue>rightValue?1.0:-1.0;
         }
      }

      /// <summary>
      /// Evaluates left op right and returns a bool, or passes back the left or right ErrorValue,
      /// with left checked first. Number and date pairs use CompareDoublesByOperator. Mixed pairs
      /// follow a fixed order in which text lies above numbers and dates and below Booleans. The
      /// rest go to CompareStringsWithLike, where useWildcards decides whether * and ? in right act
      /// as patterns for "=". If either side is null, both are reduced by ToNumber.
      /// </summary>
      internal static System.Object EvaluateComparison(System.Object left, System.Object right, System.String op, System.Boolean date1904, System.Boolean useWildcards)
      {
         // A value of -1 means no string helper has run. Only a helper result of 1 becomes true at
         // the end, so an unknown operator yields false.
         System.Int32 result=-1;
         System.Double leftNumber,rightNumber,leftFlag;
         System.String leftText,rightText;
         if(left!=null&&left is ErrorValue)
            return left;
         if(right!=null&&right is ErrorValue)
            return right;
         if(left!=null && right!=null)
         {
            switch(Type.GetTypeCode(left.GetType())){
            case TypeCode.String:
               switch(Type.GetTypeCode(right.GetType())){
               case TypeCode.Boolean:
                  // Text against a Boolean: the text orders below the Boolean, so "<", "<=" and
                  // "<>" hold and the others fail. Every listed operator returns here; only an
                  // unrecognised operator reaches the string comparison below.
                  switch(op){
                  case "<":
                  case "<=":
                  case "<>":
                     return true;
                  case "=":
                  case ">":
                  case ">=":
                     return false;
                  }
                  result=CompareStringsWithLike((System.String)left,right.ToString(),op,useWildcards);
                  break;
               case TypeCode.Double:
               case TypeCode.DateTime:
                  // Text against a number or date: the text orders above, so ">", ">=" and "<>"
                  // hold. Example: "5" with "=" against 5.0 gives false, because no parsing
                  // happens here.
                  switch(op){
                  case ">":
                  case ">=":
                  case "<>":
                     return true;
                  case "<":
                  case "<=":
                  case "=":
                     return false;
                  }
                  result=CompareStringsWithLike((System.String)left,right.ToString(),op,useWildcards);
                  break;
               default:
                  leftText=(System.String)left;
                  rightText=right.ToString();
                  // An empty right turns the test into one on emptiness. Left becomes 1 if it has
                  // characters and 0 if not, and is compared with 0. So "=" matches only empty
                  // text, while "<>" and ">" match only non-empty text.
                  if(rightText.Length==0)
                  {
                     leftFlag=leftText.Length==0?0:1;
                     result=CompareNumbersByOperator(leftFlag,0.0,op);
                  }
                  else
                     result=CompareStringsWithLike(leftText,rightText,op,useWildcards);
                  break;
               }
               break;
            case TypeCode.Double:
               switch(Type.GetTypeCode(right.GetType())){
               case TypeCode.Double:
                  // A number against a number or date goes through the tolerant numeric test and
                  // returns at once.
                  return CompareDoublesByOperator((System.Double)left,(System.Double)right,op);
               case TypeCode.DateTime:
                  rightNumber=SpreadsheetUtils.DateToDouble((System.DateTime)right,date1904);
                  return CompareDoublesByOperator((System.Double)left,rightNumber,op);
               case TypeCode.String:
                  // A number against text orders below it, mirroring the text-against-number case
                  // above.
                  switch(op){
                  case "=":
                  case ">":
                  case ">=":
                     return false;
                  case "<":
                  case "<=":
                  case "<>":
                     return true;
                  }
                  result=CompareStringsWithLike(left.ToString(),right.ToString(),op,useWildcards);
                  break;
               default:
                  // A number against a Boolean, Int32 or similar type falls back to comparing
                  // their ToString forms as text.
                  result=CompareStringsWithLike(left.ToString(),right.ToString(),op,useWildcards);
                  break;
               }
               break;
            case TypeCode.DateTime:
               switch(Type.GetTypeCode(right.GetType())){
               case TypeCode.Double:
                  leftNumber=SpreadsheetUtils.DateToDouble((System.DateTime)left,date1904);
                  return CompareDoublesByOperator(leftNumber,(System.Double)right,op);
               case TypeCode.DateTime:
                  leftNumber=SpreadsheetUtils.DateToDouble((System.DateTime)left,date1904);
                  rightNumber=SpreadsheetUtils.DateToDouble((System.DateTime)right,date1904);
                  return CompareDoublesByOperator(leftNumber,rightNumber,op);
               default:
                  result=CompareStringsWithLike(left.ToString(),right.ToString(),op,useWildcards);
                  break;
               case TypeCode.String:
                  rightText=(System.String)right;
                  // Text against a date is first converted with FormulaHelpers.ConvertToDouble.
                  // When that yields a Double, the date is compared numerically; otherwise the
                  // date's ToString form is compared with the original text.
                  right=FormulaHelpers.ConvertToDouble(rightText,date1904);
                  if(right is System.Double)
                  {
                     leftNumber=SpreadsheetUtils.DateToDouble((System.DateTime)left,date1904);
                     return CompareDoublesByOperator(leftNumber,(System.Double)right,op);
                  }
                  else
                  {
                     result=CompareStringsWithLike(left.ToString(),rightText,op,useWildcards);
                     break;
                  }
               }
               break;
            default:
               // Left types without their own case, such as Boolean or Int32, compare by their
               // ToString forms as text.
               result=CompareStringsWithLike(left.ToString(),right.ToString(),op,useWildcards);
               break;
            }
            // The string helpers report 1 or 0; a 0 falls through to the final false.
            if(result==1)
               return true;
         }
         else
         {
            // Either side is null. ToNumber maps null and empty text to 0 and other text to 1, so
            // null equals "" and also 0.0, and null orders below "abc".
            leftNumber=ToNumber(left,date1904);
            rightNumber=ToNumber(right,date1904);
            {
               switch(op){
               case "=":
                  return (leftNumber==rightNumber);
               case "<>":
                  return !(leftNumber==rightNumber);
               case ">=":
                  return (leftNumber>=rightNumber);
               case "<=":
                  return (leftNumber<=rightNumber);
               case ">":
                  return (leftNumber>rightNumber);
               case "<":
                  return (leftNumber<rightNumber);
               }
            }
         }
         return false;
      }

      /// <summary>
      /// Performs the same evaluation with wildcards off, so * and ? in right are matched
      /// literally.
      /// </summary>
      internal static System.Object EvaluateComparisonSimple(System.Object left, System.Object right, System.String op, System.Boolean date1904)
      {
         return EvaluateComparison(left,right,op,date1904,false);
      }

      /// <summary>
      /// Variant of EvaluateComparison in which an ErrorValue is not returned but replaced by the
      /// text from EnumConverter.ErrorCodeText and compared as text, so the result is always a
      /// bool. String tests use CompareTrimmedStrings, which trims left and always applies
      /// wildcards for "=".
      /// </summary>
      internal static System.Object EvaluateComparisonResolved(System.Object left, System.Object right, System.String op, System.Boolean date1904)
      {
         System.Int32 result=-1;
         System.Double leftNumber,rightNumber,leftFlag;
         System.String leftText,rightText;
         if(left!=null&&left is ErrorValue)
            left=EnumConverter.ErrorCodeText((ErrorValue)left);
         if(right!=null&&right is ErrorValue)
            right=EnumConverter.ErrorCodeText((ErrorValue)right);
         if(left!=null && right!=null)
         {
            switch(Type.GetTypeCode(left.GetType())){
            case TypeCode.String:
               switch(Type.GetTypeCode(right.GetType())){
               case TypeCode.Boolean:
                  switch(op){
                  case "<":
                  case "<=":
                  case "<>":
                     return true;
                  case "=":
                  case ">":
                  case ">=":
                     return false;
                  }
                  result=CompareTrimmedStrings((System.String)left,right.ToString(),op);
                  break;
               case TypeCode.Double:
               case TypeCode.DateTime:
                  switch(op){
                  case ">":
                  case ">=":
                  case "<>":
                     return true;
                  case "<":
                  case "<=":
                     return false;
                  // Here "=" holds when the text equals the number's ToString form, compared
                  // ordinally, case-sensitive and untrimmed. That string follows how Double and
                  // DateTime format themselves in the current culture.
                  case "=":
                     return (System.String)left==right.ToString();
                  }
                  result=CompareTrimmedStrings((System.String)left,right.ToString(),op);
                  break;
               default:
                  leftText=(System.String)left;
                  rightText=right.ToString();
                  // An empty right gives the same emptiness test as in EvaluateComparison, applied
                  // to the untrimmed left, so " " counts as non-empty.
                  if(rightText.Length==0)
                  {
                     leftFlag=leftText.Length==0?0:1;
                     result=CompareNumbersByOperator(leftFlag,0.0,op);
                  }
                  else
                     result=CompareTrimmedStrings(leftText,rightText,op);
                  break;
               }
               break;
            case TypeCode.Double:
               switch(Type.GetTypeCode(right.GetType())){
               case TypeCode.Double:
                  return CompareDoublesByOperator((System.Double)left,(System.Double)right,op);
               case TypeCode.DateTime:
                  rightNumber=SpreadsheetUtils.DateToDouble((System.DateTime)right,date1904);
                  return CompareDoublesByOperator((System.Double)left,rightNumber,op);
               case TypeCode.String:
                  switch(op){
                  case "=":
                  case ">":
                  case ">=":
                     return false;
                  case "<":
                  case "<=":
                  case "<>":
                     return true;
                  }
                  result=CompareTrimmedStrings(left.ToString(),right.ToString(),op);
                  break;
               default:
                  result=CompareTrimmedStrings(left.ToString(),right.ToString(),op);
                  break;
               }
               break;
            case TypeCode.DateTime:
               switch(Type.GetTypeCode(right.GetType())){
               case TypeCode.Double:
                  leftNumber=SpreadsheetUtils.DateToDouble((System.DateTime)left,date1904);
                  return CompareDoublesByOperator(leftNumber,(System.Double)right,op);
               case TypeCode.DateTime:
                  leftNumber=SpreadsheetUtils.DateToDouble((System.DateTime)left,date1904);
                  rightNumber=SpreadsheetUtils.DateToDouble((System.DateTime)right,date1904);
                  return CompareDoublesByOperator(leftNumber,rightNumber,op);
               default:
                  result=CompareTrimmedStrings(left.ToString(),right.ToString(),op);
                  break;
               case TypeCode.String:
                  rightText=(System.String)right;
                  // Applies the same date-against-text conversion as EvaluateComparison, falling
                  // back to a trimmed text comparison when it does not yield a Double.
                  right=FormulaHelpers.ConvertToDouble(rightText,date1904);
                  if(right is System.Double)
                  {
                     leftNumber=SpreadsheetUtils.DateToDouble((System.DateTime)left,date1904);
                     return CompareDoublesByOperator(leftNumber,(System.Double)right,op);
                  }
                  else
                  {
                     result=CompareTrimmedStrings(left.ToString(),rightText,op);
                     break;
                  }
               }
               break;
            default:
               result=CompareTrimmedStrings(left.ToString(),right.ToString(),op);
               break;
            }
            if(result==1)
               return true;
         }
         else
         {
            // Only reached when a side is null. An ErrorValue on the other side was turned into
            // text above, so ToNumber gives 1 for it unless that text is empty.
            leftNumber=ToNumber(left,date1904);
            rightNumber=ToNumber(right,date1904);
            {
               switch(op){
               case "=":
                  return (leftNumber==rightNumber);
               case "<>":
                  return !(leftNumber==rightNumber);
               case ">=":
                  return (leftNumber>=rightNumber);
               case "<=":
                  return (leftNumber<=rightNumber);
               case ">":
                  return (leftNumber>rightNumber);
               case "<":
                  return (leftNumber<rightNumber);
               }
            }
         }
         return false;
      }

      /// <summary>
      /// Evaluator with its own null rules and stricter mixed-type rules. An ErrorValue is passed
      /// back as in EvaluateComparison, and text tests use CompareStrings, with wildcards always on
      /// for "=". Text against a number or date can match only under "=", and a number against text
      /// satisfies only "&lt;&gt;". A null on one side matches only "&lt;&gt;", or "=" when left is
      /// null and right is empty text.
      /// </summary>
      internal static System.Object EvaluateComparisonWithNulls(System.Object left, System.Object right, System.String op, System.Boolean date1904)
      {
         String leftText,rightText;
         System.Int32 result=-1;
         System.Double leftNumber,rightNumber,leftFlag;
         if(left!=null&&left is ErrorValue)
            return left;
         if(right!=null&&right is ErrorValue)
            return right;
         if(left!=null && right!=null)
         {
            switch(Type.GetTypeCode(left.GetType())){
            case TypeCode.String:
               switch(Type.GetTypeCode(right.GetType())){
               case TypeCode.Boolean:
                  switch(op){
                  case "<":
                  case "<=":
                  case "<>":
                     return true;
                  case "=":
                  case ">":
                  case ">=":
                     return false;
                  }
                  result=CompareStrings((System.String)left,right.ToString(),op);
                  break;
               case TypeCode.Double:
               case TypeCode.DateTime:
                  switch(op){
                  case "=":
                     // Text matches a number or date under "=" only when IsFormattedNumber accepts
                     // it. The text is then parsed with Double.Parse in the current culture and
                     // compared by MathOps.NearlyEqual with the number or the date's DateToDouble
                     // value. Every other listed operator gives false, so text is neither above
                     // nor below a number here.
                     if(WorkbookUtilities.IsFormattedNumber((System.String)left))
                     {
                        leftNumber=Double.Parse((System.String)left);
                        switch(Type.GetTypeCode(right.GetType())){
                        case TypeCode.Double:
                           rightNumber=(System.Double)right;
                           break;
                        case TypeCode.DateTime:
                           rightNumber=SpreadsheetUtils.DateToDouble((System.DateTime)right,date1904);
                           break;
                        default:
                           return false;
                        }
                        return MathOps.NearlyEqual(leftNumber,rightNumber);
                     }
                     else
                        return false;
                  case "<>":
                  case ">":
                  case ">=":
                  case "<":
                  case "<=":
                     return false;
                  }
                  result=CompareStrings((System.String)left,right.ToString(),op);
                  break;
               default:
                  leftText=(String)left;
                  rightText=right.ToString();
                  if(rightText.Length==0)
                  {
                     leftFlag=leftText.Length==0?0:1;
                     result=CompareNumbersByOperator(leftFlag,0.0,op);
                  }
                  else
                     result=CompareStrings(leftText,rightText,op);
                  break;
               }
               break;
            case TypeCode.Double:
               switch(Type.GetTypeCode(right.GetType())){
               case TypeCode.Double:
                  return CompareDoublesByOperator((System.Double)left,(System.Double)right,op);
               case TypeCode.DateTime:
                  rightNumber=SpreadsheetUtils.DateToDouble((System.DateTime)right,date1904);
                  return CompareDoublesByOperator((System.Double)left,rightNumber,op);
               case TypeCode.String:
                  // A number against text satisfies only "<>", the counterpart of the
                  // text-against-number rule above.
                  if(op=="<>")
                     return true;
                  return false;
               default:
                  result=CompareStrings(left.ToString(),right.ToString(),op);
                  break;
               }
               break;
            case TypeCode.DateTime:
               switch(Type.GetTypeCode(right.GetType())){
               case TypeCode.Double:
                  leftNumber=SpreadsheetUtils.DateToDouble((System.DateTime)left,date1904);
                  return CompareDoublesByOperator(leftNumber,(System.Double)right,op);
               case TypeCode.DateTime:
                  leftNumber=SpreadsheetUtils.DateToDouble((System.DateTime)left,date1904);
                  rightNumber=SpreadsheetUtils.DateToDouble((System.DateTime)right,date1904);
                  return CompareDoublesByOperator(leftNumber,rightNumber,op);
               default:
                  result=CompareStrings(left.ToString(),right.ToString(),op);
                  break;
               case TypeCode.String:
                  rightText=(System.String)right;
                  right=FormulaHelpers.ConvertToDouble(rightText,date1904);
                  if(right is System.Double)
                  {
                     leftNumber=SpreadsheetUtils.DateToDouble((System.DateTime)left,date1904);
                     return CompareDoublesByOperator(leftNumber,(System.Double)right,op);
                  }
                  else
                  {
                     result=CompareStrings(left.ToString(),rightText,op);
                     break;
                  }
               }
               break;
            default:
               result=CompareStrings(left.ToString(),right.ToString(),op);
               break;
            }
            if(result==1)
               return true;
         }
         else
         {
            // One side null: a null left equals only empty text, while a null right matches
            // nothing but "<>", even when left is empty text. Ordering operators give false both
            // ways. Example: (null, "", "=") is true but ("", null, "=") is false.
            if(left==null&&right!=null)
            {
               switch(op){
               case "=":
                  return right is System.String&&(System.String)right=="";
               case "<>":
                  return true;
               }
               return false;
            }
            if(left!=null&&right==null)
            {
               if(op=="<>")
                  return true;
               return false;
            }
            // Both sides are null here, so ToNumber gives 0 for each; "=", ">=" and "<=" hold and
            // the rest fail.
            System.Double leftValue=ToNumber(left,date1904);
            System.Double rightValue=ToNumber(right,date1904);
            {
               switch(op){
               case "=":
                  return (leftValue==rightValue);
               case "<>":
                  return !(leftValue==rightValue);
               case ">=":
                  return (leftValue>=rightValue);
               case "<=":
                  return (leftValue<=rightValue);
               case ">":
                  return (leftValue>rightValue);
               case "<":
                  return (leftValue<rightValue);
               }
            }
         }
         return false;
      }

      /// <summary>
      /// Returns whether left op right holds. "=" accepts NearlyEqual pairs or a difference up to
      /// 1e-16. "&gt;" and "&lt;" reject NearlyEqual pairs so they agree with "=". "&gt;=" and
      /// "&lt;=" also accept the pairs "=" accepts. An unknown operator gives false.
      /// </summary>
      internal static System.Boolean CompareDoublesByOperator(System.Double left, System.Double right, System.String op)
      {
         switch(op){
         case "=":
            if(MathOps.NearlyEqual(left,right))
               return true;
            // The absolute bound also accepts pairs within 1e-16 of each other, such as 1e-17 and
            // 0.0, whatever NearlyEqual decides for them.
            if(Math.Abs(left-right)<=1e-16)
               return true;
            return false;
         case ">":
            if(MathOps.NearlyEqual(left,right))
               return false;
            if(left>right)
               return true;
            return false;
         case "<":
            if(MathOps.NearlyEqual(left,right))
               return false;
            if(left<right)
               return true;
            return false;
         case ">=":
            if(left>right||MathOps.NearlyEqual(left,right)||Math.Abs(left-right)<=1e-16)
               return true;
            break;
         case "<=":
            if(left<right||MathOps.NearlyEqual(left,right)||Math.Abs(left-right)<=1e-16)
               return true;
            break;
         case "<>":
            if(MathOps.NearlyEqual(left,right))
               return false;
            if(Math.Abs(left-right)<=1e-16)
               return false;
            return true;
         }
         return false;
      }

      /// <summary>
      /// Turns a bare criterion value into a typed value. A trailing % is stripped and, if the rest
      /// parses, the number is divided by 100; otherwise the method returns the parsed value, a
      /// DateTime or the text. Example: "80%" becomes 0.8 when ParseLooseValue accepts "80". text
      /// must be non-empty, since an empty string makes text[text.Length-1] throw
      /// IndexOutOfRangeException.
      /// </summary>
      internal static System.Object ParseCriterionValue(System.String text)
      {
         System.Boolean isPercent=false;
         if(text[text.Length-1]=='%')
         {
            isPercent=true;
            // text keeps the stripped form, so a value ending in % that does not parse is returned
            // without its %. For example "abc%" returns "abc" unless it parses as a date.
            text=text.Substring(0,text.Length-1);
         }
         System.Object value=WorkbookUtilities.ParseLooseValue(text);//是否数值变量
         if(value!=null)//是,直接返回数值
         {
            if(isPercent)//%结尾的数值变量,如: 80%
            {
               value=FormulaHelpers.ConvertToDouble(value,false);
               // A conversion failure is returned as the ErrorValue itself instead of a number.
               if(value is ErrorValue)
                  return value;
               return (System.Double)value/100.0;
            }
            return value;
         }
         if(WorkbookUtilities.ContainsMatch(text))//是否日期字符串:2005-01-01
         {
            // DateTime.Parse uses the current culture. A failed parse is swallowed and the text is
            // returned.
            try{
               return System.DateTime.Parse(text);
            }catch{}//若日期转换失败说明不是日期
         }
         return text;
      }

      /// <summary>
      /// Splits a criterion into a two-element array: [0] holds the operator ("=", "&lt;", "&lt;=",
      /// "&lt;&gt;", "&gt;" or "&gt;="), and [1] the value after it, typed as in
      /// ParseCriterionValue. A criterion without a leading operator keeps "=" and its whole text.
      /// Example: "&gt;=10" gives {"&gt;=", the parsed 10}, and "&lt;&gt;" gives {"&lt;&gt;",
      /// null}.
      /// </summary>
      internal static System.Object[] SplitOperatorPrefix(System.String criterion)
      {
         System.Object[] parts=new Object[2];
         parts[0]="=";//0是操作符,默认是等于操作
         parts[1]=criterion;//1是值
         if(criterion!=null &&criterion.Length>=1)
         {
            // Only the first one or two characters are read. "=<5" becomes "=" with the value
            // "<5", "=>" becomes "=" with ">", and ">>" becomes ">" with ">".
            switch(criterion[0]){
            default:
               parts[0]="=";
               parts[1]=criterion;
               break;
            case '<':
               if(criterion.Length >1)
                  switch(criterion[1]){
                  default:
                     parts[0]="<";
                     parts[1]=criterion.Substring(1);
                     break;
                  case '=':
                     parts[0]="<=";
                     parts[1]=criterion.Substring(2);
                     break;
                  case '>':
                     parts[0]="<>";
                     parts[1]=criterion.Substring(2);
                     break;
                  }
               else
               {
                  parts[0]="<";
                  parts[1]=criterion.Substring(1);
               }
               break;
            case '=':
               parts[0]="=";
               parts[1]=criterion.Substring(1);
               break;
            case '>':
            {
               if(criterion.Length>1)
               {
                  Char nextChar=criterion[1];
                  switch(nextChar)
                  {
                  case '=':
                     parts[0]=">=";
                     parts[1]=criterion.Substring(2);
                     break;
                  default:
                     parts[0]=">";
                     parts[1]=criterion.Substring(1);
                     break;
                  }
               }
               else
               {
                  parts[0]=">";
                  parts[1]=criterion.Substring(1);
               }
               break;
            }
            }
            if(parts[1]!=null)//如果不是空值
            {
               String valueText=(String)parts[1];
               // An operator with nothing after it, such as "<>" or "=", leaves a null value, so
               // the evaluators apply their null rules to it.
               if(valueText=="")
               {
                  parts[1]=null;
                  return parts;
               }
               System.Boolean isPercent=false;
               // A trailing % marks a percentage. Example: "<80%" gives "<" with 0.8 when "80"
               // parses.
               if(valueText[valueText.Length-1]=='%')//是否又是%结尾,如: 80%
               {
                  isPercent=true;
                  valueText=valueText.Substring(0,valueText.Length-1);
               }
               System.Object number=WorkbookUtilities.ParseLooseValue(valueText);
               if(number!=null)
               {
                  if(isPercent)//%结尾-->80%
                  {
                     number=FormulaHelpers.ConvertToDouble(number,false);
                     // If the conversion fails, parts[1] still holds the original value text, %
                     // included, rather than an error.
                     if(number is ErrorValue)
                        return parts;
                     parts[1]=(System.Double)number/100.0;
                  }
                  else
                     parts[1]=number;
               }
               else//不是数字
               {
                  // Text that is not a number is kept as is unless ContainsMatch accepts it and
                  // DateTime.Parse succeeds in the current culture. Only that date attempt uses
                  // the %-stripped form, so text that stays unparsed keeps its %.
                  if(WorkbookUtilities.ContainsMatch(valueText))
                  {
                     try{
                        parts[1]=System.DateTime.Parse(valueText);
                     }catch{}//若日期转换失败说明不是日期
                  }
               }
            }
            return parts;
         }
         // Reached for a null or empty criterion, which is returned as {"=", null} or {"=", ""}
         // with no further parsing.
         return parts;
      }
   }
}
