#pragma warning disable 1591

using System;
using System.Web.Services;
using System.Diagnostics;
using System.Web.Services.Protocols;
using System.Xml.Serialization;
using System.ComponentModel;

    /// <summary>
    /// Proxy of the file server (DownloadVersion): its address is the one ServerBalancer.FindServer gives
    /// (FileServerConnector). GetBlock gives the bytes of one block of a file of the version with the block's
    /// signature; InformUpdateResult tells the server how the update ended.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.3038")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="DownloadVersionSoap", Namespace="http://tempuri.org/")]
    public partial class DownloadVersion : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        public DownloadVersion(string server_url) {
            this.Url = server_url;
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/GetBlock", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")]
        public byte[] GetBlock(string session_id, string clientGuid, string tax_code, int size, string curr_version, int file_ind, int block_ind, bool is_last_file, bool is_first_block, bool is_first_file, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] out byte[] block_signature, out string err_msg) {
            object[] d = this.Invoke("GetBlock", new object[] {
                        session_id,
                        clientGuid,
                        tax_code,
                        size,
                        curr_version,
                        file_ind,
                        block_ind,
                        is_last_file,
                        is_first_block,
                        is_first_file});
            block_signature = ((byte[])(d[1]));
            err_msg = ((string)(d[2]));
            return ((byte[])(d[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/InformUpdateResult", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public int InformUpdateResult(bool successfull, string session_id, string clientGuid, string tax_code, string client_version, int size) {
            object[] d = this.Invoke("InformUpdateResult", new object[] {
                        successfull,
                        session_id,
                        clientGuid,
                        tax_code,
                        client_version,
                        size});
            return ((int)(d[0]));
        }
    }

#pragma warning restore 1591
