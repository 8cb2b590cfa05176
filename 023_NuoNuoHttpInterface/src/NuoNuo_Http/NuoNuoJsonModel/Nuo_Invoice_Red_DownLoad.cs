/*
 * Plain data shapes for a reply with two parts. RETURN holds a CODE and MESS string pair, and DATA
 * holds an ALLCOUNT string and a list of HPXXBJGREDINVREQBILLXX entries. Each property only reads
 * and writes its own backing field, with no checks or defaults.
 */
using System.Collections.Generic;

namespace NuoNuo_Http_Interface.NuoNuo_Http.NuoNuoJsonModel
{
    /// <summary>
    /// Has no members and is not referenced by the other types here.
    /// </summary>
    class Nuo_Invoice_Red_DownLoad
    {
    }
    public class HPXXBJGOUTPUT
    {

        private HPXXBJGRETURN rETURNField;

        private HPXXBJGDATA dATAField;

        public HPXXBJGRETURN RETURN
        {
            get
            {
                return this.rETURNField;
            }
            set
            {
                this.rETURNField = value;
            }
        }

       
        public HPXXBJGDATA DATA
        {
            get
            {
                return this.dATAField;
            }
            set
            {
                this.dATAField = value;
            }
        }
    }

    public class HPXXBJGRETURN
    {

        /// <summary>
        /// Backs CODE; it stays null until something assigns it.
        /// </summary>
        private string cODEField1;

        private string mESSField;

        public string CODE
        {
            get
            {
                return this.cODEField1;
            }
            set
            {
                this.cODEField1 = value;
            }
        }

        public string MESS
        {
            get
            {
                return this.mESSField;
            }
            set
            {
                this.mESSField = value;
            }
        }
    }

    public class HPXXBJGDATA
    {

        private string aLLCOUNTField;


        private System.Collections.Generic.List<HPXXBJGREDINVREQBILLXX> rEDINVREQBILLField;

        /// <summary>
        /// The count is kept as text, so any arithmetic needs parsing first, and that parsing fails
        /// on null or non-numeric values.
        /// </summary>
        public string ALLCOUNT
        {
            get
            {
                return this.aLLCOUNTField;
            }
            set
            {
                this.aLLCOUNTField = value;
            }
        }

        /// <summary>
        /// Stays null until assigned; no empty list is created on construction.
        /// </summary>
        public System.Collections.Generic.List<HPXXBJGREDINVREQBILLXX> REDINVREQBILL
        {
            get
            {
                return this.rEDINVREQBILLField;
            }
            set
            {
                this.rEDINVREQBILLField = value;
            }
        }
    }
}
