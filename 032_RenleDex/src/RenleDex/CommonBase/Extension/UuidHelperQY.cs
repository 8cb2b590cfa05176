using System;

namespace RenleDex.CommonBase.Extension
{
    public static class UuidHelperQY
    {
        /// <summary>
        /// 新的唯一标识（用于临时文件名）
        /// </summary>
        public static Guid NewUuidQY()
        {
            return Guid.NewGuid();
        }
    }
}
