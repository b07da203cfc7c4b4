/*
 * Abstract base whose subclasses implement one internal Process method that takes an array of
 * VertexColor values.
 */
using VertexData;

namespace Processing
{
    internal abstract class ProcessorBase
    {
        #region 指定组信息更新 / abstract void Process(VertexData.VertexColor[] info)
        /// <summary>
        /// Update
        /// </summary>
        /// <param name="info"></param>
        internal abstract void Process(VertexColor[] info);
        #endregion
    }
}
