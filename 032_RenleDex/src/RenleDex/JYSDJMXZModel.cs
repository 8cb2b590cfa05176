/*
 * String record returned by GetOperatingIncomeList and uploaded in each monthly jmxz list.
 */
namespace RenleDex
{
    internal class JYSDJMXZModel
    {
        public string jmse { get; set; }

        public string jmsxmc { get; set; }

        public string jmsxDm { get; set; }

        public string jmxzmc { get; set; }

        public string wageId { get; set; }
    }
}
