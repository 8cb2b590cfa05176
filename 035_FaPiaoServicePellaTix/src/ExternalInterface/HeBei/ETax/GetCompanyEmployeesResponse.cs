/*
 * The e-tax answer listing the taxpayer's registered staff (办税人员) who may log in.
 */
using InterfaceModel;
using System.Collections.Generic;

namespace FaPiaoService.PellaTix.ExternalInterface.HeBei.ETax
{
    public class GetCompanyEmployeesResponse : etaxbase
    {
        public GetCompanyEmployeesValue value;
    }

    public class GetCompanyEmployeesValue
    {
        public List<LoginRequest2> bsrs;
    }

    public class LoginRequest2
    {
        public string bsrType = "", xm = "", sfzjhm = "", mobile = "", bdgxId = "", showInfo = "";
    }
}
