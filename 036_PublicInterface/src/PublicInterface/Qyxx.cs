/*
 * Enterprise code entries (Qyxx, its details QyxxMx) and product code entries (Spbm) that the
 * QympZnbmInterface lookups return.
 */
namespace PublicInterface
{
    public class Qyxx
    {
        /// <summary>
        /// Qyxx fields have no initializers: local is false and the strings are null until set.
        /// QyxxMx inherits them and adds changed, which is also false by default.
        /// </summary>
        public bool local;
        public string qymc;
        public string qysh;
    }

    public class QyxxMx : Qyxx
    {
        public bool changed;
        public string dzdh;
        public string email;
        public string qyzxbm;
        public string sj;
        public string yhzh;
    }

    public class Spbm
    {
        public string name { set; get; }
        public string prob { set; get; }
        public string spbm { set; get; }
    }
}
