/*
 * One company's part of a getfpxx request (Funs.GetInvoiceInfo): the request, the device found
 * for it, and the Funs that runs it. Run gets the invoices on the thread GetInvoiceInfo starts.
 */
namespace WinService
{
    class RequestContext
    {
        public openrun openrun = new openrun();
    }

    class DeviceContext
    {
        public findDeviceRtn findDeviceRtn;
    }

    class InvoiceWorkItem
    {
        public DeviceContext Device;
        public RequestContext Request;
        public Funs Service2;
        public string innerdata = "";

        public void Run()
        {
            Service2.getfpxx_list(innerdata, Device.findDeviceRtn, Request.openrun.runmodel);
        }
    }
}
