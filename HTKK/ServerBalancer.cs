#pragma warning disable 1591

using System;
using System.Web.Services;
using System.Diagnostics;
using System.Web.Services.Protocols;
using System.Xml.Serialization;
using System.ComponentModel;

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.3038")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="ServerBalancerSoap", Namespace="http://tempuri.org/")]
    public partial class ServerBalancer : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        private System.Threading.SendOrPostCallback Hello1OperationCompleted;
        
        private System.Threading.SendOrPostCallback FindServerOperationCompleted;
        
        private System.Threading.SendOrPostCallback StartDownloadSessionOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetLastestVersionCodeOperationCompleted;
        
        public ServerBalancer(string server_url) {
            this.Url = server_url;
        }
        
        /// <remarks/>
        public event Hello1CompletedEventHandler Hello1Completed;
        
        /// <remarks/>
        public event FindServerCompletedEventHandler FindServerCompleted;
        
        /// <remarks/>
        public event StartDownloadSessionCompletedEventHandler StartDownloadSessionCompleted;
        
        /// <remarks/>
        public event GetLastestVersionCodeCompletedEventHandler GetLastestVersionCodeCompleted;
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/Hello1", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string Hello1() {
            object[] d = this.Invoke("Hello1", new object[0]);
            return ((string)(d[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginHello1(System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("Hello1", new object[0], callback, asyncState);
        }
        
        /// <remarks/>
        public string EndHello1(System.IAsyncResult asyncResult) {
            object[] d = this.EndInvoke(asyncResult);
            return ((string)(d[0]));
        }
        
        /// <remarks/>
        public void Hello1Async() {
            this.Hello1Async(null);
        }
        
        /// <remarks/>
        public void Hello1Async(object userState) {
            if ((this.Hello1OperationCompleted == null)) {
                this.Hello1OperationCompleted = new System.Threading.SendOrPostCallback(this.OnHello1OperationCompleted);
            }
            this.InvokeAsync("Hello1", new object[0], this.Hello1OperationCompleted, userState);
        }
        
        private void OnHello1OperationCompleted(object arg) {
            if ((this.Hello1Completed != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs d = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.Hello1Completed(this, new Hello1CompletedEventArgs(d.Results, d.Error, d.Cancelled, d.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/FindServer", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public int FindServer(out string file_server_uri, out string lastest_version_code) {
            object[] d = this.Invoke("FindServer", new object[0]);
            file_server_uri = ((string)(d[1]));
            lastest_version_code = ((string)(d[2]));
            return ((int)(d[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginFindServer(System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("FindServer", new object[0], callback, asyncState);
        }
        
        /// <remarks/>
        public int EndFindServer(System.IAsyncResult asyncResult, out string file_server_uri, out string lastest_version_code) {
            object[] d = this.EndInvoke(asyncResult);
            file_server_uri = ((string)(d[1]));
            lastest_version_code = ((string)(d[2]));
            return ((int)(d[0]));
        }
        
        /// <remarks/>
        public void FindServerAsync() {
            this.FindServerAsync(null);
        }
        
        /// <remarks/>
        public void FindServerAsync(object userState) {
            if ((this.FindServerOperationCompleted == null)) {
                this.FindServerOperationCompleted = new System.Threading.SendOrPostCallback(this.OnFindServerOperationCompleted);
            }
            this.InvokeAsync("FindServer", new object[0], this.FindServerOperationCompleted, userState);
        }
        
        private void OnFindServerOperationCompleted(object arg) {
            if ((this.FindServerCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs d = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.FindServerCompleted(this, new FindServerCompletedEventArgs(d.Results, d.Error, d.Cancelled, d.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/StartDownloadSession", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string StartDownloadSession(out int bal_mode) {
            object[] d = this.Invoke("StartDownloadSession", new object[0]);
            bal_mode = ((int)(d[1]));
            return ((string)(d[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginStartDownloadSession(System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("StartDownloadSession", new object[0], callback, asyncState);
        }
        
        /// <remarks/>
        public string EndStartDownloadSession(System.IAsyncResult asyncResult, out int bal_mode) {
            object[] d = this.EndInvoke(asyncResult);
            bal_mode = ((int)(d[1]));
            return ((string)(d[0]));
        }
        
        /// <remarks/>
        public void StartDownloadSessionAsync() {
            this.StartDownloadSessionAsync(null);
        }
        
        /// <remarks/>
        public void StartDownloadSessionAsync(object userState) {
            if ((this.StartDownloadSessionOperationCompleted == null)) {
                this.StartDownloadSessionOperationCompleted = new System.Threading.SendOrPostCallback(this.OnStartDownloadSessionOperationCompleted);
            }
            this.InvokeAsync("StartDownloadSession", new object[0], this.StartDownloadSessionOperationCompleted, userState);
        }
        
        private void OnStartDownloadSessionOperationCompleted(object arg) {
            if ((this.StartDownloadSessionCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs d = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.StartDownloadSessionCompleted(this, new StartDownloadSessionCompletedEventArgs(d.Results, d.Error, d.Cancelled, d.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/GetLastestVersionCode", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public int GetLastestVersionCode(string maSoThue, string clientGuid, string curr_version, string tenCQTCapCuc, string maCQTCapCuc, string tenCQTNoiNop, string maCQTNoiNop, out string version_code, out string download_info_str, out string public_key, 
                    [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] out byte[] signatures_list, out int sign_len) {
            object[] d = this.Invoke("GetLastestVersionCode", new object[] {
                        maSoThue,
                        clientGuid,
                        curr_version,
                        tenCQTCapCuc,
                        maCQTCapCuc,
                        tenCQTNoiNop,
                        maCQTNoiNop});
            version_code = ((string)(d[1]));
            download_info_str = ((string)(d[2]));
            public_key = ((string)(d[3]));
            signatures_list = ((byte[])(d[4]));
            sign_len = ((int)(d[5]));
            return ((int)(d[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginGetLastestVersionCode(string maSoThue, string clientGuid, string curr_version, string tenCQTCapCuc, string maCQTCapCuc, string tenCQTNoiNop, string maCQTNoiNop, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetLastestVersionCode", new object[] {
                        maSoThue,
                        clientGuid,
                        curr_version,
                        tenCQTCapCuc,
                        maCQTCapCuc,
                        tenCQTNoiNop,
                        maCQTNoiNop}, callback, asyncState);
        }
        
        /// <remarks/>
        public int EndGetLastestVersionCode(System.IAsyncResult asyncResult, out string version_code, out string download_info_str, out string public_key, out byte[] signatures_list, out int sign_len) {
            object[] d = this.EndInvoke(asyncResult);
            version_code = ((string)(d[1]));
            download_info_str = ((string)(d[2]));
            public_key = ((string)(d[3]));
            signatures_list = ((byte[])(d[4]));
            sign_len = ((int)(d[5]));
            return ((int)(d[0]));
        }
        
        /// <remarks/>
        public void GetLastestVersionCodeAsync(string maSoThue, string clientGuid, string curr_version, string tenCQTCapCuc, string maCQTCapCuc, string tenCQTNoiNop, string maCQTNoiNop) {
            this.GetLastestVersionCodeAsync(maSoThue, clientGuid, curr_version, tenCQTCapCuc, maCQTCapCuc, tenCQTNoiNop, maCQTNoiNop, null);
        }
        
        /// <remarks/>
        public void GetLastestVersionCodeAsync(string maSoThue, string clientGuid, string curr_version, string tenCQTCapCuc, string maCQTCapCuc, string tenCQTNoiNop, string maCQTNoiNop, object userState) {
            if ((this.GetLastestVersionCodeOperationCompleted == null)) {
                this.GetLastestVersionCodeOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetLastestVersionCodeOperationCompleted);
            }
            this.InvokeAsync("GetLastestVersionCode", new object[] {
                        maSoThue,
                        clientGuid,
                        curr_version,
                        tenCQTCapCuc,
                        maCQTCapCuc,
                        tenCQTNoiNop,
                        maCQTNoiNop}, this.GetLastestVersionCodeOperationCompleted, userState);
        }
        
        private void OnGetLastestVersionCodeOperationCompleted(object arg) {
            if ((this.GetLastestVersionCodeCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs d = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetLastestVersionCodeCompleted(this, new GetLastestVersionCodeCompletedEventArgs(d.Results, d.Error, d.Cancelled, d.UserState));
            }
        }
        
        /// <remarks/>
        public new void CancelAsync(object userState) {
            base.CancelAsync(userState);
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.3038")]
    public delegate void Hello1CompletedEventHandler(object sender, Hello1CompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.3038")]
    public delegate void HelloCompletedEventHandler(object sender, HelloCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.3038")]
    public delegate void FindServerCompletedEventHandler(object sender, FindServerCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.3038")]
    public delegate void StartDownloadSessionCompletedEventHandler(object sender, StartDownloadSessionCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.3038")]
    public delegate void GetLastestVersionCodeCompletedEventHandler(object sender, GetLastestVersionCodeCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.3038")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class Hello1CompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal Hello1CompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <remarks/>
        public string Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[0]));
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.3038")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class FindServerCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal FindServerCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <remarks/>
        public int Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((int)(this.results[0]));
            }
        }
        
        /// <remarks/>
        public string file_server_uri {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[1]));
            }
        }
        
        /// <remarks/>
        public string lastest_version_code {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[2]));
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.3038")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class StartDownloadSessionCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal StartDownloadSessionCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <remarks/>
        public string Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[0]));
            }
        }
        
        /// <remarks/>
        public int bal_mode {
            get {
                this.RaiseExceptionIfNecessary();
                return ((int)(this.results[1]));
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.3038")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class GetLastestVersionCodeCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal GetLastestVersionCodeCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <remarks/>
        public int Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((int)(this.results[0]));
            }
        }
        
        /// <remarks/>
        public string version_code {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[1]));
            }
        }
        
        /// <remarks/>
        public string download_info_str {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[2]));
            }
        }
        
        /// <remarks/>
        public string public_key {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[3]));
            }
        }
        
        /// <remarks/>
        public byte[] signatures_list {
            get {
                this.RaiseExceptionIfNecessary();
                return ((byte[])(this.results[4]));
            }
        }
        
        /// <remarks/>
        public int sign_len {
            get {
                this.RaiseExceptionIfNecessary();
                return ((int)(this.results[5]));
            }
        }
    }

#pragma warning restore 1591
