/*
 * Keeps an ordered list of key/value items and turns it into a key1=value1&key2=value2 string with
 * URL-encoded values. Add returns the builder, so calls can be chained. The other methods look up,
 * change or remove items by key or position. Add compares keys exactly, but RemoveItem,
 * GetItemValue and SetItemValue ignore letter case.
 */
using System.Collections.Generic;
using Obritix.Platform.Utils.Core.Encoding;

namespace Obritix.Platform.Utils.Net.Http
{
    /// <summary>
    /// 自定义的Key=Value存储列表封装
    /// </summary>
    public class RequestItemBuilder
    {
        /// <summary>
        /// 构造
        /// </summary>
        public RequestItemBuilder()
        {
            //初始化列表
            items = new List<RequestItem>();
            // With duplicates allowed, adding the same key twice keeps both pairs, and both appear
            // in the query string.
            AllowKeyDuplicate = true;
        }

        /// <summary>
        /// 存储的列表
        /// </summary>
        public List<RequestItem> items { get; private set; }

        /// <summary>
        ///     允许Key重复的
        /// </summary>
        public bool AllowKeyDuplicate { get; set; }

        /// <summary>
        ///     字母大小写转换类型
        /// </summary>
        public RequestItemCaseType CaseType { get; set; }

        /// <summary>
        /// 添加列表项
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        /// <param name="caseType">字母大小写转换类型</param>
        /// <returns></returns>
        public RequestItemBuilder Add(string key, string value = "", RequestItemCaseType caseType = RequestItemCaseType.Default)
        {
            var hasKey = false;


            // When duplicates are off, every item whose key matches exactly gets the new value.
            // That item keeps its old caseType.
            if (!AllowKeyDuplicate)
                foreach (var kv in items)
                    if (kv.Key == key)
                    {
                        hasKey = true;
                        kv.Value = value;
                    }

            // A new item is appended only if duplicates are allowed or no exact match was found. A
            // key that differs only in case, such as "Id" against "id", still adds a new item.
            if (AllowKeyDuplicate || !hasKey)
                items.Add(new RequestItem {Key = key, Value = value, CaseType = caseType});

            return this;
        }

        /// <summary>
        /// 生成HttpGet或HttpPost传送的参数：请求参数类型，
        ///     key1=value1&amp;key2=value2
        /// </summary>
        /// <param name="codePage">编码名称</param>
        /// <returns></returns>
        public string GenQueryString(string codePage = "utf-8")
        {
            var retStr = "";

            foreach (var item in items)
            {
                // The separator goes before every item except the first, so an empty list gives ""
                // and one item gives "k=v".
                if (retStr.Length > 0)
                    retStr += "&";


                //使用URLEncode进行编码
                var encodeVal = UrlEncoder.Encode(item.Value, codePage);

                // A builder-level Lower or Upper setting overrides each item's own setting. The
                // case change covers the whole encoded value, including any escape sequences in
                // it.
                if (CaseType == RequestItemCaseType.Lower)
                    //转小写
                    encodeVal = encodeVal.ToLower();
                if (CaseType == RequestItemCaseType.Upper)
                    //转大写
                    encodeVal = encodeVal.ToUpper();

                if (CaseType == RequestItemCaseType.Default)
                {
                    if (item.CaseType == RequestItemCaseType.Lower)
                        //转小写
                        encodeVal = encodeVal.ToLower();
                    if (item.CaseType == RequestItemCaseType.Upper)
                        //转大写
                        encodeVal = encodeVal.ToUpper();
                }

                // Only the value is encoded; the key is written exactly as stored.
                retStr += $"{item.Key}={encodeVal}";
            }

            return retStr;
        }

        /// <summary>
        /// 根据Key移除参数
        /// </summary>
        /// <param name="key"></param>
        public void RemoveItem(string key)
        {
            // Walking backwards lets RemoveAt drop every matching item without shifting items that
            // have not been checked yet.
            for (var i = items.Count - 1; i >= 0; i--)
                if (items[i].Key.ToLower() == key.ToLower())
                    items.RemoveAt(i);
        }

        /// <summary>
        /// 根据Key获取value的值
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public string GetItemValue(string key)
        {
            foreach (var item in items)
                if (item.Key.ToLower() == key.ToLower())
                    return item.Value;

            // A missing key and a stored empty value both return "".
            return "";
        }

        /// <summary>
        /// 根据Key设置value的值
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        public void SetItemValue(string key, string value)
        {
            // Every matching item is updated. If no item matches, nothing is added.
            foreach (var item in items)
                if (item.Key.ToLower() == key.ToLower())
                    item.Value = value;
        }

        /// <summary>
        /// 根据索引设置value的值
        /// </summary>
        /// <param name="index"></param>
        /// <param name="value"></param>
        public void SetItemValue(int index, string value)
        {
            // Indexes past the end are ignored: with 3 items, index 3 fails 2 >= 3 and nothing
            // changes.
            if (items.Count - 1 >= index) items[index].Value = value;
        }
    }
}
