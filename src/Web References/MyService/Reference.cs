// 更新 Web 服务的客户端代理(Web 引用生成的形式)，地址取自设置 client_MyService_MyService。
namespace MyService
{
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Web.Services;
    using System.Web.Services.Description;
    using System.Web.Services.Protocols;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.3053")]
    [DebuggerStepThroughAttribute()]
    [DesignerCategoryAttribute("code")]
    [WebServiceBindingAttribute(Name = "MyServiceSoap", Namespace = "http://tempuri.org/")]
    public partial class MyService : SoapHttpClientProtocol
    {
        public MyService()
        {
            this.Url = global::client.Properties.Settings.Default.client_MyService_MyService;
        }

        [SoapDocumentMethodAttribute("http://tempuri.org/GetMD5", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public string[] GetMD5(string pass)
        {
            object[] results = this.Invoke("GetMD5", new object[] { pass });
            return ((string[])(results[0]));
        }

        [SoapDocumentMethodAttribute("http://tempuri.org/GetName", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public string[] GetName(string pass)
        {
            object[] results = this.Invoke("GetName", new object[] { pass });
            return ((string[])(results[0]));
        }

        [SoapDocumentMethodAttribute("http://tempuri.org/GetModel", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public string[] GetModel(string pass)
        {
            object[] results = this.Invoke("GetModel", new object[] { pass });
            return ((string[])(results[0]));
        }

        [SoapDocumentMethodAttribute("http://tempuri.org/GetSize", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public long GetSize(string name, string pass)
        {
            object[] results = this.Invoke("GetSize", new object[] { name, pass });
            return ((long)(results[0]));
        }

        [SoapDocumentMethodAttribute("http://tempuri.org/DownloadFile", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute(DataType = "base64Binary")]
        public byte[] DownloadFile(long size, int blocksize, string name, string pass)
        {
            object[] results = this.Invoke("DownloadFile", new object[] { size, blocksize, name, pass });
            return ((byte[])(results[0]));
        }
    }
}
