/*
 * Registration and login helpers built on PublicInterface. IsRegister writes the taxpayer id, type
 * and region code into PublicVar globals before asking _51CaToken.GetToken for a status. Register
 * calls QyRegister and then retries IsRegister to confirm. Login triggers RegComs.DownIntall51FPZS
 * and takes its outcome from a ReceiveBroadcast callback.
 */
using PublicInterface;
using System;

namespace Saas_H5_Interface.H5_Saas
{
    class Token_Interface
    {
        /// <summary>
        /// 注册服务管理平台
        /// </summary>
        /// <returns></returns>
        public static bool IsRegister(string nsrsbh, string type, string Dqbm, out string errorMsg)
        {
            PublicVar.Qysh = nsrsbh;
            PublicVar.Type = type;
            PublicVar.Dqbm = Dqbm;
            //0：未注册  1：正确
            int flag = PublicInterface._51CaToken.GetToken(out errorMsg, nsrsbh, false, Dqbm);
            // Flag 0 clears the message, so an unregistered taxpayer returns false with an empty
            // error. Any other value except 1 keeps GetToken's message.
            if (flag == 0)
            {
                errorMsg = "";
            }
            return flag == 1;
        }

        public static bool Register(string Customerid, string CustomerToken, string Dqbm, string nsrsbh, string nsrmc, string phone, string email, out string errorMsg)
        {
            bool flag = PublicInterface._51CaToken.QyRegister(out errorMsg, nsrsbh, nsrmc, email, phone, Dqbm, Customerid, CustomerToken);
            if (flag)
            {
                // The type is "1" when a Customerid is supplied and "0" otherwise; IsRegister
                // stores it in PublicVar.Type.
                string regtype = string.IsNullOrEmpty(Customerid) ? "0" : "1";
                // Makes up to three checks, sleeping one second after each failure, including the
                // last one. That allows about three seconds of waiting before giving up.
                for (int nR = 0; nR < 3; ++nR)
                {
                    flag = IsRegister(nsrsbh, regtype, Dqbm, out errorMsg);
                    if (flag)
                    {
                        break;
                    }
                    System.Threading.Thread.Sleep(1000);
                }
            }
            return flag;
        }

        public static bool Login(string nsrsbh, string fjh, string pwd, out string error)
        {
            error = "";
            bool result = true;
            string s = "";
            int f = 0;
            PublicInterface.Environment.RegComs.DownIntall51FPZS("saas", nsrsbh, fjh, pwd);
            // The callback writes these locals, and they are read as soon as ReceiveBroadcast
            // returns. Only a callback that has already run by then affects the result.
            PublicInterface.Environment.RegComs.ReceiveBroadcast((flag, msg)=> {
                if (flag == -1)
                {
                    result = false;
                    s = msg;
                    f = flag;
                }
                else
                {
                    result = true;
                }
            });
            if (f == -1)
            {
                error = s;
            }
            return result;
        }
    }
}
