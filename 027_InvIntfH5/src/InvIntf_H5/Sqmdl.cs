/*
 * Payload serialized into the para value of the sign-in URL; Newtonsoft writes the public
 * properties, so the JSON keys are YM, ZD1 and ZD2, with unset ones written as null.
 */
namespace InvIntf_H5
{
    /// <summary>
    /// 授权免登
    /// </summary>
    class Sqmdl
    {
        /// <summary>
        /// 应用编码
        /// </summary>
        private string xm;
        public string YM
        {
            get => xm;
            set => xm = value;
        }

        private string xn;
        public string ZD1
        {
            get => xn;
            set => xn = value;
        }

        private string xo;

        public string ZD2
        {
            get => xo;
            set => xo = value;
        }
    }
}
