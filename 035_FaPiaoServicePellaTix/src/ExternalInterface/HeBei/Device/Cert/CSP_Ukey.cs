/*
 * Opens a generic UKEY by probing three CSP providers in turn and remembering which one succeeded.
 */
namespace FaPiaoService.PellaTix.ExternalInterface.HeBei.Device.Cert
{
    internal class CSP_UKEY: cryp_api
    {
        /// <summary>
        /// Per-instance cache of the provider that last opened; Unknown means none has succeeded
        /// yet.
        /// </summary>
        UkeyType ukeyType = UkeyType.Unknown;

        protected override int OpenDevice()
        {
            int err;
            switch (ukeyType)
            {
                // Probes ExcelSecu, then Watchdata, then HaiTai, and caches the first success. If
                // all three fail, ukeyType stays Unknown, err is HaiTai's error and the next open
                // probes again.
                case UkeyType.Unknown:
                    err = Crypt_OpenDevice(ref devicePtr, "CTAS0002        ", "ExcelSecu CSP For Ctax V5.0", 1, 0);
                    if (err == CRYPT_ERR_System.CRYPT_ERR_SUCCEED)
                    {
                        ukeyType = UkeyType.ExcelSecu;
                    }
                    else
                    {
                        err = Crypt_OpenDevice(ref devicePtr, "CTAS0002        ", "Watchdata CSP v4.0", 1, 0);
                        if (err == CRYPT_ERR_System.CRYPT_ERR_SUCCEED)
                        {
                            ukeyType = UkeyType.Watchdata;
                        }
                        else
                        {
                            //海泰
                            err = Crypt_OpenDevice(ref devicePtr, "CTAS0002        ", "HaiTai Cryptographic Service Provider 20203", 1, 0);
                            if (err == CRYPT_ERR_System.CRYPT_ERR_SUCCEED)
                            {
                                ukeyType = UkeyType.HaiTai;
                            }
                        }
                    }
                    break;
                // Once a provider is cached, only that provider is tried, so a key of another
                // brand on the same instance fails without re-probing.
                case UkeyType.ExcelSecu:
                    err = Crypt_OpenDevice(ref devicePtr, "CTAS0002        ", "ExcelSecu CSP For Ctax V5.0", 1, 0);
                    break;
                case UkeyType.Watchdata:
                    err = Crypt_OpenDevice(ref devicePtr, "CTAS0002        ", "Watchdata CSP v4.0", 1, 0);
                    break;
                case UkeyType.HaiTai:
                    err = Crypt_OpenDevice(ref devicePtr, "CTAS0002        ", "HaiTai Cryptographic Service Provider 20203", 1, 0);
                    break;
                default:
                    err = -1;
                    break;
            } 
            return err;
        }

        private enum UkeyType
        {
            Unknown=0,//未知
            ExcelSecu=1,//ExcelSecu CSP For Ctax V5.0
            Watchdata = 2,//文鼎创：Watchdata CSP v4.0
            HaiTai=3,//海泰 ： HaiTai Cryptographic Service Provider 20203
        }
    }
}
