/*
 * Keeps an ordered list of Criterion objects and evaluates them against a raw value (MatchesValue)
 * or a cell (MatchesCell), joined by AND or OR as MatchAll chooses. Each criterion goes through a
 * per-operator test. The ordering operators delegate to CriteriaEvaluator.EvaluateComparisonSimple
 * and count any non-bool result as no match. Equal and NotEqual lowercase both sides and match
 * with a regular expression built from the operand. A null value, or a cell that is null or has no
 * value, is decided only by whether the operand is null. CopyFrom and AddCriterion append items;
 * the indexer is read-only.
 */
namespace CriteriaLists
{
    [System.Runtime.InteropServices.ComVisible(true)]
    public class CriteriaList : System.Collections.CollectionBase
    {
        /// <summary>
        /// True requires every criterion to pass (AND); false needs one to pass (OR). The default
        /// is false.
        /// </summary>
        private bool matchAll;

        /// <summary>
        /// Appends fresh Criterion copies after any existing items, because the list is not cleared
        /// first. Each copy shares its source's operand object.
        /// </summary>
        internal void CopyFrom(CriteriaList other)
        {
            this.matchAll = other.matchAll;
            for (int i = 0; i < other.Count; i++)
            {
                Criteria.Criterion source = other[i];
                Criteria.Criterion copy = new Criteria.Criterion();
                copy.CopyFrom(source);
                this.InnerList.Add((object)copy);
            }
        }

        public bool MatchAll
        {
            get
            {
                return this.matchAll;
            }
            set
            {
                this.matchAll = value;
            }
        }

        /// <summary>
        /// Adds the given object itself, not a copy, so later changes to it show up here.
        /// </summary>
        internal void AddCriterion(Criteria.Criterion criterion)
        {
            this.InnerList.Add((object)criterion);
        }

        /// <summary>
        /// The cast relies on every inner item being a Criterion, and both adding methods keep that
        /// true. An index outside the list throws ArgumentOutOfRangeException from the underlying
        /// ArrayList.
        /// </summary>
        public Criteria.Criterion this[int index]
        {
            get
            {
                return (Criteria.Criterion)this.InnerList[index];
            }
        }

        /// <summary>
        /// The MatchAll setter and the indexer by the names the XML reader and writer call them by.
        /// </summary>
        internal void SetMatchAll(bool value)
        {
            this.MatchAll = value;
        }

        internal Criteria.Criterion GetItem(int index)
        {
            return this[index];
        }

        /// <summary>
        /// Under AND, the first failing criterion returns false; under OR, the first passing one
        /// returns true. An empty list gives true under AND and false under OR. With criteria
        /// &gt;10 and &lt;20 under AND, the value 15 passes both and returns true, while 25 fails
        /// the second and returns false.
        /// </summary>
        internal bool MatchesValue(object value, bool date1904)
        {
            for (int i = 0; i < this.Count; i++)
            {
                Criteria.Criterion criterion = this[i];
                if (this.MatchesCriterion(value, criterion.Operation, criterion.Operand, date1904))
                {
                    if (this.MatchAll)
                    {
                        continue;
                    }

                    return true;
                }

                if (this.MatchAll)
                {
                    return false;
                }
            }

            if (this.MatchAll)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Tests one criterion against a raw value. date1904 is passed through so comparisons use
        /// the workbook's date system.
        /// </summary>
        private bool MatchesCriterion(object value, blv.CriterionOperator operation, object operand, bool date1904)
        {
            // A null value never reaches the comparisons. Only Equal with a null operand, or
            // NotEqual with a non-null operand, passes.
            if (value == null)
            {
                switch (operation)
                {
                    case blv.CriterionOperator.Equal:
                        return operand == null;
                    case blv.CriterionOperator.NotEqual:
                        return operand != null;
                    default:
                        return false;
                }
            }

            switch (operation)
            {
                case blv.CriterionOperator.LessOrEqual:
                    // The operator string comes from FeatureFlags.atbh. A result that is not a
                    // bool, whatever it holds, counts as no match.
                    object lessOrEqual = Criteria2.CriteriaEvaluator.EvaluateComparisonSimple(value, operand, Config2.FeatureFlags.atbh(132354), date1904);
                    if (lessOrEqual is bool)
                    {
                        return (bool)lessOrEqual;
                    }
                    else
                    {
                        return false;
                    }

                case blv.CriterionOperator.LessThan:
                    object lessThan = Criteria2.CriteriaEvaluator.EvaluateComparisonSimple(value, operand, Config2.FeatureFlags.atbh(132362), date1904);
                    if (lessThan is bool)
                    {
                        return (bool)lessThan;
                    }
                    else
                    {
                        return false;
                    }

                case blv.CriterionOperator.Equal:
                    // The value is non-null on this path, so a null operand always yields false
                    // here.
                    if (operand == null)
                    {
                        return value == null;
                    }

                    // Both sides are lowercased, so the match ignores case. The operand goes
                    // through two replacements and is wrapped to form a regex, and any characters
                    // not replaced keep their regex meaning. A pattern that is not a valid regex
                    // makes the Regex constructor throw ArgumentException.
                    string pattern = operand.ToString().ToLower();
                    pattern = pattern.Replace(Config2.FeatureFlags.atbh(132368), Config2.FeatureFlags.atbh(132374));
                    pattern = pattern.Replace(Config2.FeatureFlags.atbh(132382), Config2.FeatureFlags.atbh(132388));
                    System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex(Config2.FeatureFlags.atbh(132396) + pattern + Config2.FeatureFlags.atbh(132402));
                    if (regex.IsMatch(value.ToString().ToLower()))
                    {
                        return true;
                    }

                    return false;
                case blv.CriterionOperator.GreaterThan:
                    object greaterThan = Criteria2.CriteriaEvaluator.EvaluateComparisonSimple(value, operand, Config2.FeatureFlags.atbh(132408), date1904);
                    if (greaterThan is bool)
                    {
                        return (bool)greaterThan;
                    }
                    else
                    {
                        return false;
                    }

                case blv.CriterionOperator.NotEqual:
                    // The value is non-null here, so a null operand always yields true.
                    if (operand == null)
                    {
                        return !(value == null);
                    }

                    // Same pattern construction as Equal, with the result inverted: the criterion
                    // passes when the regex does not match.
                    string excluded = operand.ToString().ToLower();
                    excluded = excluded.Replace(Config2.FeatureFlags.atbh(132414), Config2.FeatureFlags.atbh(132420));
                    excluded = excluded.Replace(Config2.FeatureFlags.atbh(132428), Config2.FeatureFlags.atbh(132434));
                    System.Text.RegularExpressions.Regex excludedRegex = new System.Text.RegularExpressions.Regex(Config2.FeatureFlags.atbh(132442) + excluded + Config2.FeatureFlags.atbh(132448));
                    if (!excludedRegex.IsMatch(value.ToString().ToLower()))
                    {
                        return true;
                    }

                    return false;
                case blv.CriterionOperator.GreaterOrEqual:
                    object greaterOrEqual = Criteria2.CriteriaEvaluator.EvaluateComparisonSimple(value, operand, Config2.FeatureFlags.atbh(132454), date1904);
                    if (greaterOrEqual is bool)
                    {
                        return (bool)greaterOrEqual;
                    }
                    else
                    {
                        return false;
                    }
            }

            // Operators with no case, None among them, accept every non-null value.
            return true;
        }

        /// <summary>
        /// Same AND/OR walk as MatchesValue, but each criterion is tested against the cell by
        /// MatchesCellCriterion. Keep the two loops in step when changing either.
        /// </summary>
        internal bool MatchesCell(Evaluation2.Cell cell, bool date1904)
        {
            for (int i = 0; i < this.Count; i++)
            {
                Criteria.Criterion criterion = this[i];
                if (this.MatchesCellCriterion(cell, criterion.Operation, criterion.Operand, date1904))
                {
                    if (this.MatchAll)
                    {
                        continue;
                    }

                    return true;
                }

                if (this.MatchAll)
                {
                    return false;
                }
            }

            if (this.MatchAll)
            {
                return true;
            }

            return false;
        }

        private bool MatchesCellCriterion(Evaluation2.Cell cell, blv.CriterionOperator operation, object operand, bool date1904)
        {
            // A cell counts as having a value only when GetValueForFormat is non-null. Anything
            // else falls to the null rules at the end of the method.
            if (cell != null && cell.GetValueForFormat() != null)
            {
                switch (operation)
                {
                    case blv.CriterionOperator.LessOrEqual:
                        // The ordering operators compare the cell's GetValueForFormat result, not
                        // its displayed text.
                        object lessOrEqual = Criteria2.CriteriaEvaluator.EvaluateComparisonSimple(cell.GetValueForFormat(), operand, Config2.FeatureFlags.atbh(132462), date1904);
                        if (lessOrEqual is bool)
                        {
                            return (bool)lessOrEqual;
                        }
                        else
                        {
                            return false;
                        }

                    case blv.CriterionOperator.LessThan:
                        object lessThan = Criteria2.CriteriaEvaluator.EvaluateComparisonSimple(cell.GetValueForFormat(), operand, Config2.FeatureFlags.atbh(132470), date1904);
                        if (lessThan is bool)
                        {
                            return (bool)lessThan;
                        }
                        else
                        {
                            return false;
                        }

                    case blv.CriterionOperator.Equal:
                        if (operand == null)
                        {
                            return cell.GetValueForFormat() == null;
                        }

                        // Equal and NotEqual match the regex against GetFormattedText, so their
                        // result depends on how the cell is formatted, not on its raw value.
                        string pattern = operand.ToString().ToLower();
                        pattern = pattern.Replace(Config2.FeatureFlags.atbh(132476), Config2.FeatureFlags.atbh(132482));
                        pattern = pattern.Replace(Config2.FeatureFlags.atbh(132490), Config2.FeatureFlags.atbh(132496));
                        System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex(Config2.FeatureFlags.atbh(132504) + pattern + Config2.FeatureFlags.atbh(132510));
                        if (regex.IsMatch(cell.GetFormattedText().ToLower()))
                        {
                            return true;
                        }

                        return false;
                    case blv.CriterionOperator.GreaterThan:
                        object greaterThan = Criteria2.CriteriaEvaluator.EvaluateComparisonSimple(cell.GetValueForFormat(), operand, Config2.FeatureFlags.atbh(132516), date1904);
                        if (greaterThan is bool)
                        {
                            return (bool)greaterThan;
                        }
                        else
                        {
                            return false;
                        }

                    case blv.CriterionOperator.NotEqual:
                        if (operand == null)
                        {
                            if (cell != null)
                            {
                                return !(cell.GetValueForFormat() == null);
                            }

                            return false;
                        }

                        string excluded = operand.ToString().ToLower();
                        excluded = excluded.Replace(Config2.FeatureFlags.atbh(132522), Config2.FeatureFlags.atbh(132528));
                        excluded = excluded.Replace(Config2.FeatureFlags.atbh(132536), Config2.FeatureFlags.atbh(132542));
                        System.Text.RegularExpressions.Regex excludedRegex = new System.Text.RegularExpressions.Regex(Config2.FeatureFlags.atbh(132550) + excluded + Config2.FeatureFlags.atbh(132556));
                        if (!excludedRegex.IsMatch(cell.GetFormattedText().ToLower()))
                        {
                            return true;
                        }

                        return false;
                    case blv.CriterionOperator.GreaterOrEqual:
                        object greaterOrEqual = Criteria2.CriteriaEvaluator.EvaluateComparisonSimple(cell.GetValueForFormat(), operand, Config2.FeatureFlags.atbh(132562), date1904);
                        if (greaterOrEqual is bool)
                        {
                            return (bool)greaterOrEqual;
                        }
                        else
                        {
                            return false;
                        }
                }

                // Operators with no case accept every cell that has a value.
                return true;
            }

            // A null cell, or one with no value, follows the same rules as a null value in
            // MatchesCriterion.
            switch (operation)
            {
                case blv.CriterionOperator.Equal:
                    return operand == null;
                case blv.CriterionOperator.NotEqual:
                    return operand != null;
                default:
                    return false;
            }
        }

        public CriteriaList()
        {
        }
    }
}
