/// <summary>
/// 发票综合查询
/// </summary>

namespace JxPublicInterface.InterfaceModel
{
    /// <summary>
    /// An internal class with only an empty constructor, so it holds no state.
    /// </summary>
    class TSFPOperation
    {
        public TSFPOperation()
        { }
    }
}
