/*
 * Holds one key/value pair and its own case setting; RequestItemBuilder stores these items and
 * reads that setting when it builds a query string.
 */
using Obritix.Platform.Utils.Core.Encoding;

namespace Obritix.Platform.Utils.Net.Http
{
    /// <summary>
    /// 单条元素
    /// </summary>
    public class RequestItem
    {
        /// <summary>
        /// Only takes effect when the builder's own CaseType is Default.
        /// </summary>
        private RequestItemCaseType _caseType;

        private string _key;
        private string _value;

        public string Key
        {
            get => _key;
            set => _key = value;
        }

        public string Value
        {
            get => _value;
            set => _value = value;
        }

        /// <summary>
        ///     字母大小写转换类型
        /// </summary>
        public RequestItemCaseType CaseType
        {
            get => _caseType;
            set => _caseType = value;
        }
    }
}
