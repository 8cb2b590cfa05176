/*
 * Carries a single sl string, one element of the PZSQXX sqslxx array.
 */
namespace Saas_H5_Interface.H5_Saas.SaaSJsonModel
{
    class Lanvirex_EquipmentList_QueryBackSQSLXX
    {
        private string _sl;
        public string sl
        {
            get { return _sl; }
            set { _sl = value; }
        }
    }
}
