/*
 * Two plain data holders. Each string property is backed by an explicit private field with no
 * validation or conversion, so any value, including null, is stored and returned unchanged.
 */
namespace Saas_H5_Interface.H5_Saas.SaaSJsonModel
{
    /// <summary>
    /// Has seven string properties. None has a default, so an unset property reads as null.
    /// </summary>
    internal class Lanvirex_InvoiceStockSY_QueryBack
    {
        private string _fpzl_dm;
        public string fpzl_dm { get => _fpzl_dm; set => _fpzl_dm = value; }
        private string _dqfpdm;
        public string dqfpdm { get => _dqfpdm; set => _dqfpdm = value; }
        private string _dqfphm;
        public string dqfphm { get => _dqfphm; set => _dqfphm = value; }
        private string _dqjsyfs;
        public string dqjsyfs { get => _dqjsyfs; set => _dqjsyfs = value; }
        private string _zsyfs;
        public string zsyfs { get => _zsyfs; set => _zsyfs = value; }
        private string _cxsj;
        public string cxsj { get => _cxsj; set => _cxsj = value; }
        private string _cplx;
        public string cplx { get => _cplx; set => _cplx = value; }
    }
    /// <summary>
    /// Has nine string properties with the same get/set pattern and no defaults.
    /// </summary>
    internal class Lanvirex_InvoiceStockModel
    {
        private string _fpzl_dm;
        public string fpzl_dm { get => _fpzl_dm; set => _fpzl_dm = value; }
        private string _fpjsxh;
        public string fpjsxh { get => _fpjsxh; set => _fpjsxh = value; }
        private string _fpdm;
        public string fpdm { get => _fpdm; set => _fpdm = value; }
        private string _qshm;
        public string qshm { get => _qshm; set => _qshm = value; }
        private string _fpfs;
        public string fpfs { get => _fpfs; set => _fpfs = value; }
        private string _syfs;
        public string syfs { get => _syfs; set => _syfs = value; }
        private string _gmrq;
        public string gmrq { get => _gmrq; set => _gmrq = value; }
        private string _gxsj;
        public string gxsj { get => _gxsj; set => _gxsj = value; }
        private string _dqjbz;
        public string dqjbz { get => _dqjbz; set => _dqjbz = value; }
    }
}
