using System;
using System.Collections.Generic;

namespace QuaneTia.Tips
{
    //查询版本信息Model
    public class version
    {
        public string msg = "";
        public string verinfo = "";
        public string code = "";
        public string cpmc = "";
    }

    //版本信息Model
    public class verinfoResp
    {
        private string _msg;

        public string msg
        {
            get
            {
                return _msg;
            }

            set
            {
                _msg = value;
            }
        }

        private List<Verinfo> _verinfo;

        public List<Verinfo> verinfo
        {
            get
            {
                return _verinfo;
            }

            set
            {
                _verinfo = value;
            }
        }

        private string _code;

        public string code
        {
            get
            {
                return _code;
            }

            set
            {
                _code = value;
            }
        }

        private string _cpmc;

        public string cpmc
        {
            get
            {
                return _cpmc;
            }

            set
            {
                _cpmc = value;
            }
        }
    }

    //版本信息
    public class Verinfo
    {
        private string _id;

        public string id
        {
            get
            {
                return _id;
            }

            set
            {
                _id = value;
            }
        }

        private string _verctrl;

        public string verctrl
        {
            get
            {
                return _verctrl;
            }

            set
            {
                _verctrl = value;
            }
        }

        private string _vershow;

        public string vershow
        {
            get
            {
                return _vershow;
            }

            set
            {
                _vershow = value;
            }
        }

        private string _miaoshu;

        public string miaoshu
        {
            get
            {
                return _miaoshu;
            }

            set
            {
                _miaoshu = value;
            }
        }

        private string _active;

        public string active
        {
            get
            {
                return _active;
            }

            set
            {
                _active = value;
            }
        }

        private string _allkey;

        public string allkey
        {
            get
            {
                return _allkey;
            }

            set
            {
                _allkey = value;
            }
        }

        private string _dskey;

        public string dskey
        {
            get
            {
                return _dskey;
            }

            set
            {
                _dskey = value;
            }
        }

        private string _dsvalue;

        public string dsvalue
        {
            get
            {
                return _dsvalue;
            }

            set
            {
                _dsvalue = value;
            }
        }

        private string _shkey;

        public string shkey
        {
            get
            {
                return _shkey;
            }

            set
            {
                _shkey = value;
            }
        }

        private string _shvalue;

        public string shvalue
        {
            get
            {
                return _shvalue;
            }

            set
            {
                _shvalue = value;
            }
        }

        private string _zipUrl;

        public string zip_url
        {
            get
            {
                return _zipUrl;
            }

            set
            {
                _zipUrl = value;
            }
        }

        private string _zipFile;

        public string zip_file
        {
            get
            {
                return _zipFile;
            }

            set
            {
                _zipFile = value;
            }
        }

        private string _zipMd5;

        public string zip_md5
        {
            get
            {
                return _zipMd5;
            }

            set
            {
                _zipMd5 = value;
            }
        }

        private DateTime _createTime;

        public DateTime create_time
        {
            get
            {
                return _createTime;
            }

            set
            {
                _createTime = value;
            }
        }

        private string _sfjj;

        public string sfjj
        {
            get
            {
                return _sfjj;
            }

            set
            {
                _sfjj = value;
            }
        }
    }


}
