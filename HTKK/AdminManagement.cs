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
    [System.Web.Services.WebServiceBindingAttribute(Name="AdminManagementSoap", Namespace="http://service.example/TKK_AdminManagement/")]
    public partial class AdminManagement : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        private System.Threading.SendOrPostCallback GetNumReadingOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetCPU_UsageOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetLatestVersionOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetFileCheckSumOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetBlockOperationCompleted;
        
        private System.Threading.SendOrPostCallback AdminGetBlockOperationCompleted;
        
        private System.Threading.SendOrPostCallback DownloadFilesInfoOperationCompleted;
        
        private System.Threading.SendOrPostCallback InformUpdateResultOperationCompleted;
        
        public AdminManagement(string server_url) {
            this.Url = server_url;
        }
        
        /// <remarks/>
        public event GetNumReadingCompletedEventHandler GetNumReadingCompleted;
        
        /// <remarks/>
        public event GetCPU_UsageCompletedEventHandler GetCPU_UsageCompleted;
        
        /// <remarks/>
        public event GetLatestVersionCompletedEventHandler GetLatestVersionCompleted;
        
        /// <remarks/>
        public event GetFileCheckSumCompletedEventHandler GetFileCheckSumCompleted;
        
        /// <remarks/>
        public event GetBlockCompletedEventHandler GetBlockCompleted;
        
        /// <remarks/>
        public event AdminGetBlockCompletedEventHandler AdminGetBlockCompleted;
        
        /// <remarks/>
        public event DownloadFilesInfoCompletedEventHandler DownloadFilesInfoCompleted;
        
        /// <remarks/>
        public event InformUpdateResultCompletedEventHandler InformUpdateResultCompleted;
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://service.example/TKK_AdminManagement/GetNumReading", RequestNamespace="http://service.example/TKK_AdminManagement/", ResponseNamespace="http://service.example/TKK_AdminManagement/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public int GetNumReading(string special_string, out int num_reading) {
            object[] d = this.Invoke("GetNumReading", new object[] {
                        special_string});
            num_reading = ((int)(d[1]));
            return ((int)(d[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginGetNumReading(string special_string, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetNumReading", new object[] {
                        special_string}, callback, asyncState);
        }
        
        /// <remarks/>
        public int EndGetNumReading(System.IAsyncResult asyncResult, out int num_reading) {
            object[] d = this.EndInvoke(asyncResult);
            num_reading = ((int)(d[1]));
            return ((int)(d[0]));
        }
        
        /// <remarks/>
        public void GetNumReadingAsync(string special_string) {
            this.GetNumReadingAsync(special_string, null);
        }
        
        /// <remarks/>
        public void GetNumReadingAsync(string special_string, object userState) {
            if ((this.GetNumReadingOperationCompleted == null)) {
                this.GetNumReadingOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetNumReadingOperationCompleted);
            }
            this.InvokeAsync("GetNumReading", new object[] {
                        special_string}, this.GetNumReadingOperationCompleted, userState);
        }
        
        private void OnGetNumReadingOperationCompleted(object arg) {
            if ((this.GetNumReadingCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs d = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetNumReadingCompleted(this, new GetNumReadingCompletedEventArgs(d.Results, d.Error, d.Cancelled, d.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://service.example/TKK_AdminManagement/GetCPU_Usage", RequestNamespace="http://service.example/TKK_AdminManagement/", ResponseNamespace="http://service.example/TKK_AdminManagement/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public int GetCPU_Usage(string special_string, out int cpu_usage) {
            object[] d = this.Invoke("GetCPU_Usage", new object[] {
                        special_string});
            cpu_usage = ((int)(d[1]));
            return ((int)(d[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginGetCPU_Usage(string special_string, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetCPU_Usage", new object[] {
                        special_string}, callback, asyncState);
        }
        
        /// <remarks/>
        public int EndGetCPU_Usage(System.IAsyncResult asyncResult, out int cpu_usage) {
            object[] d = this.EndInvoke(asyncResult);
            cpu_usage = ((int)(d[1]));
            return ((int)(d[0]));
        }
        
        /// <remarks/>
        public void GetCPU_UsageAsync(string special_string) {
            this.GetCPU_UsageAsync(special_string, null);
        }
        
        /// <remarks/>
        public void GetCPU_UsageAsync(string special_string, object userState) {
            if ((this.GetCPU_UsageOperationCompleted == null)) {
                this.GetCPU_UsageOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetCPU_UsageOperationCompleted);
            }
            this.InvokeAsync("GetCPU_Usage", new object[] {
                        special_string}, this.GetCPU_UsageOperationCompleted, userState);
        }
        
        private void OnGetCPU_UsageOperationCompleted(object arg) {
            if ((this.GetCPU_UsageCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs d = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetCPU_UsageCompleted(this, new GetCPU_UsageCompletedEventArgs(d.Results, d.Error, d.Cancelled, d.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://service.example/TKK_AdminManagement/GetLatestVersion", RequestNamespace="http://service.example/TKK_AdminManagement/", ResponseNamespace="http://service.example/TKK_AdminManagement/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public int GetLatestVersion(string special_string, out int version_code) {
            object[] d = this.Invoke("GetLatestVersion", new object[] {
                        special_string});
            version_code = ((int)(d[1]));
            return ((int)(d[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginGetLatestVersion(string special_string, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetLatestVersion", new object[] {
                        special_string}, callback, asyncState);
        }
        
        /// <remarks/>
        public int EndGetLatestVersion(System.IAsyncResult asyncResult, out int version_code) {
            object[] d = this.EndInvoke(asyncResult);
            version_code = ((int)(d[1]));
            return ((int)(d[0]));
        }
        
        /// <remarks/>
        public void GetLatestVersionAsync(string special_string) {
            this.GetLatestVersionAsync(special_string, null);
        }
        
        /// <remarks/>
        public void GetLatestVersionAsync(string special_string, object userState) {
            if ((this.GetLatestVersionOperationCompleted == null)) {
                this.GetLatestVersionOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetLatestVersionOperationCompleted);
            }
            this.InvokeAsync("GetLatestVersion", new object[] {
                        special_string}, this.GetLatestVersionOperationCompleted, userState);
        }
        
        private void OnGetLatestVersionOperationCompleted(object arg) {
            if ((this.GetLatestVersionCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs d = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetLatestVersionCompleted(this, new GetLatestVersionCompletedEventArgs(d.Results, d.Error, d.Cancelled, d.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://service.example/TKK_AdminManagement/GetFileCheckSum", RequestNamespace="http://service.example/TKK_AdminManagement/", ResponseNamespace="http://service.example/TKK_AdminManagement/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public int GetFileCheckSum(string special_string, int version_code, string tengFileName, out string teng_version_str, out string teng_file_link, out string teng_file_check_sum) {
            object[] d = this.Invoke("GetFileCheckSum", new object[] {
                        special_string,
                        version_code,
                        tengFileName});
            teng_version_str = ((string)(d[1]));
            teng_file_link = ((string)(d[2]));
            teng_file_check_sum = ((string)(d[3]));
            return ((int)(d[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginGetFileCheckSum(string special_string, int version_code, string tengFileName, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetFileCheckSum", new object[] {
                        special_string,
                        version_code,
                        tengFileName}, callback, asyncState);
        }
        
        /// <remarks/>
        public int EndGetFileCheckSum(System.IAsyncResult asyncResult, out string teng_version_str, out string teng_file_link, out string teng_file_check_sum) {
            object[] d = this.EndInvoke(asyncResult);
            teng_version_str = ((string)(d[1]));
            teng_file_link = ((string)(d[2]));
            teng_file_check_sum = ((string)(d[3]));
            return ((int)(d[0]));
        }
        
        /// <remarks/>
        public void GetFileCheckSumAsync(string special_string, int version_code, string tengFileName) {
            this.GetFileCheckSumAsync(special_string, version_code, tengFileName, null);
        }
        
        /// <remarks/>
        public void GetFileCheckSumAsync(string special_string, int version_code, string tengFileName, object userState) {
            if ((this.GetFileCheckSumOperationCompleted == null)) {
                this.GetFileCheckSumOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetFileCheckSumOperationCompleted);
            }
            this.InvokeAsync("GetFileCheckSum", new object[] {
                        special_string,
                        version_code,
                        tengFileName}, this.GetFileCheckSumOperationCompleted, userState);
        }
        
        private void OnGetFileCheckSumOperationCompleted(object arg) {
            if ((this.GetFileCheckSumCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs d = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetFileCheckSumCompleted(this, new GetFileCheckSumCompletedEventArgs(d.Results, d.Error, d.Cancelled, d.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://service.example/TKK_AdminManagement/GetBlock", RequestNamespace="http://service.example/TKK_AdminManagement/", ResponseNamespace="http://service.example/TKK_AdminManagement/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public int GetBlock(string special_string, string box_code, int begin_blocknum, int end_blocknum, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] out byte[] data_block) {
            object[] d = this.Invoke("GetBlock", new object[] {
                        special_string,
                        box_code,
                        begin_blocknum,
                        end_blocknum});
            data_block = ((byte[])(d[1]));
            return ((int)(d[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginGetBlock(string special_string, string box_code, int begin_blocknum, int end_blocknum, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetBlock", new object[] {
                        special_string,
                        box_code,
                        begin_blocknum,
                        end_blocknum}, callback, asyncState);
        }
        
        /// <remarks/>
        public int EndGetBlock(System.IAsyncResult asyncResult, out byte[] data_block) {
            object[] d = this.EndInvoke(asyncResult);
            data_block = ((byte[])(d[1]));
            return ((int)(d[0]));
        }
        
        /// <remarks/>
        public void GetBlockAsync(string special_string, string box_code, int begin_blocknum, int end_blocknum) {
            this.GetBlockAsync(special_string, box_code, begin_blocknum, end_blocknum, null);
        }
        
        /// <remarks/>
        public void GetBlockAsync(string special_string, string box_code, int begin_blocknum, int end_blocknum, object userState) {
            if ((this.GetBlockOperationCompleted == null)) {
                this.GetBlockOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetBlockOperationCompleted);
            }
            this.InvokeAsync("GetBlock", new object[] {
                        special_string,
                        box_code,
                        begin_blocknum,
                        end_blocknum}, this.GetBlockOperationCompleted, userState);
        }
        
        private void OnGetBlockOperationCompleted(object arg) {
            if ((this.GetBlockCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs d = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetBlockCompleted(this, new GetBlockCompletedEventArgs(d.Results, d.Error, d.Cancelled, d.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://service.example/TKK_AdminManagement/AdminGetBlock", RequestNamespace="http://service.example/TKK_AdminManagement/", ResponseNamespace="http://service.example/TKK_AdminManagement/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public int AdminGetBlock(string special_string, int version_code, string tengFileName, int begin_blocknum, int end_blocknum, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] out byte[] data_block) {
            object[] d = this.Invoke("AdminGetBlock", new object[] {
                        special_string,
                        version_code,
                        tengFileName,
                        begin_blocknum,
                        end_blocknum});
            data_block = ((byte[])(d[1]));
            return ((int)(d[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginAdminGetBlock(string special_string, int version_code, string tengFileName, int begin_blocknum, int end_blocknum, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("AdminGetBlock", new object[] {
                        special_string,
                        version_code,
                        tengFileName,
                        begin_blocknum,
                        end_blocknum}, callback, asyncState);
        }
        
        /// <remarks/>
        public int EndAdminGetBlock(System.IAsyncResult asyncResult, out byte[] data_block) {
            object[] d = this.EndInvoke(asyncResult);
            data_block = ((byte[])(d[1]));
            return ((int)(d[0]));
        }
        
        /// <remarks/>
        public void AdminGetBlockAsync(string special_string, int version_code, string tengFileName, int begin_blocknum, int end_blocknum) {
            this.AdminGetBlockAsync(special_string, version_code, tengFileName, begin_blocknum, end_blocknum, null);
        }
        
        /// <remarks/>
        public void AdminGetBlockAsync(string special_string, int version_code, string tengFileName, int begin_blocknum, int end_blocknum, object userState) {
            if ((this.AdminGetBlockOperationCompleted == null)) {
                this.AdminGetBlockOperationCompleted = new System.Threading.SendOrPostCallback(this.OnAdminGetBlockOperationCompleted);
            }
            this.InvokeAsync("AdminGetBlock", new object[] {
                        special_string,
                        version_code,
                        tengFileName,
                        begin_blocknum,
                        end_blocknum}, this.AdminGetBlockOperationCompleted, userState);
        }
        
        private void OnAdminGetBlockOperationCompleted(object arg) {
            if ((this.AdminGetBlockCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs d = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.AdminGetBlockCompleted(this, new AdminGetBlockCompletedEventArgs(d.Results, d.Error, d.Cancelled, d.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://service.example/TKK_AdminManagement/DownloadFilesInfo", RequestNamespace="http://service.example/TKK_AdminManagement/", ResponseNamespace="http://service.example/TKK_AdminManagement/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public int DownloadFilesInfo(string special_string, string box_code, string maSoThue, int dlMode, out int download_man_id, out int dlModeActual, out string download_info) {
            object[] d = this.Invoke("DownloadFilesInfo", new object[] {
                        special_string,
                        box_code,
                        maSoThue,
                        dlMode});
            download_man_id = ((int)(d[1]));
            dlModeActual = ((int)(d[2]));
            download_info = ((string)(d[3]));
            return ((int)(d[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginDownloadFilesInfo(string special_string, string box_code, string maSoThue, int dlMode, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("DownloadFilesInfo", new object[] {
                        special_string,
                        box_code,
                        maSoThue,
                        dlMode}, callback, asyncState);
        }
        
        /// <remarks/>
        public int EndDownloadFilesInfo(System.IAsyncResult asyncResult, out int download_man_id, out int dlModeActual, out string download_info) {
            object[] d = this.EndInvoke(asyncResult);
            download_man_id = ((int)(d[1]));
            dlModeActual = ((int)(d[2]));
            download_info = ((string)(d[3]));
            return ((int)(d[0]));
        }
        
        /// <remarks/>
        public void DownloadFilesInfoAsync(string special_string, string box_code, string maSoThue, int dlMode) {
            this.DownloadFilesInfoAsync(special_string, box_code, maSoThue, dlMode, null);
        }
        
        /// <remarks/>
        public void DownloadFilesInfoAsync(string special_string, string box_code, string maSoThue, int dlMode, object userState) {
            if ((this.DownloadFilesInfoOperationCompleted == null)) {
                this.DownloadFilesInfoOperationCompleted = new System.Threading.SendOrPostCallback(this.OnDownloadFilesInfoOperationCompleted);
            }
            this.InvokeAsync("DownloadFilesInfo", new object[] {
                        special_string,
                        box_code,
                        maSoThue,
                        dlMode}, this.DownloadFilesInfoOperationCompleted, userState);
        }
        
        private void OnDownloadFilesInfoOperationCompleted(object arg) {
            if ((this.DownloadFilesInfoCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs d = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.DownloadFilesInfoCompleted(this, new DownloadFilesInfoCompletedEventArgs(d.Results, d.Error, d.Cancelled, d.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://service.example/TKK_AdminManagement/InformUpdateResult", RequestNamespace="http://service.example/TKK_AdminManagement/", ResponseNamespace="http://service.example/TKK_AdminManagement/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public int InformUpdateResult(string special_string, int download_man_id) {
            object[] d = this.Invoke("InformUpdateResult", new object[] {
                        special_string,
                        download_man_id});
            return ((int)(d[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginInformUpdateResult(string special_string, int download_man_id, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("InformUpdateResult", new object[] {
                        special_string,
                        download_man_id}, callback, asyncState);
        }
        
        /// <remarks/>
        public int EndInformUpdateResult(System.IAsyncResult asyncResult) {
            object[] d = this.EndInvoke(asyncResult);
            return ((int)(d[0]));
        }
        
        /// <remarks/>
        public void InformUpdateResultAsync(string special_string, int download_man_id) {
            this.InformUpdateResultAsync(special_string, download_man_id, null);
        }
        
        /// <remarks/>
        public void InformUpdateResultAsync(string special_string, int download_man_id, object userState) {
            if ((this.InformUpdateResultOperationCompleted == null)) {
                this.InformUpdateResultOperationCompleted = new System.Threading.SendOrPostCallback(this.OnInformUpdateResultOperationCompleted);
            }
            this.InvokeAsync("InformUpdateResult", new object[] {
                        special_string,
                        download_man_id}, this.InformUpdateResultOperationCompleted, userState);
        }
        
        private void OnInformUpdateResultOperationCompleted(object arg) {
            if ((this.InformUpdateResultCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs d = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.InformUpdateResultCompleted(this, new InformUpdateResultCompletedEventArgs(d.Results, d.Error, d.Cancelled, d.UserState));
            }
        }
        
        /// <remarks/>
        public new void CancelAsync(object userState) {
            base.CancelAsync(userState);
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.3038")]
    public delegate void GetNumReadingCompletedEventHandler(object sender, GetNumReadingCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.3038")]
    public delegate void GetCPU_UsageCompletedEventHandler(object sender, GetCPU_UsageCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.3038")]
    public delegate void GetLatestVersionCompletedEventHandler(object sender, GetLatestVersionCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.3038")]
    public delegate void GetFileCheckSumCompletedEventHandler(object sender, GetFileCheckSumCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.3038")]
    public delegate void GetBlockCompletedEventHandler(object sender, GetBlockCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.3038")]
    public delegate void AdminGetBlockCompletedEventHandler(object sender, AdminGetBlockCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.3038")]
    public delegate void DownloadFilesInfoCompletedEventHandler(object sender, DownloadFilesInfoCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.3038")]
    public delegate void InformUpdateResultCompletedEventHandler(object sender, InformUpdateResultCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.3038")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class GetNumReadingCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal GetNumReadingCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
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
        public int num_reading {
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
    public partial class GetCPU_UsageCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal GetCPU_UsageCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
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
        public int cpu_usage {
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
    public partial class GetLatestVersionCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal GetLatestVersionCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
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
        public int version_code {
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
    public partial class GetFileCheckSumCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal GetFileCheckSumCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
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
        public string teng_version_str {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[1]));
            }
        }
        
        /// <remarks/>
        public string teng_file_link {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[2]));
            }
        }
        
        /// <remarks/>
        public string teng_file_check_sum {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[3]));
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.3038")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class GetBlockCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal GetBlockCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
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
        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")]
        public byte[] data_block {
            get {
                this.RaiseExceptionIfNecessary();
                return ((byte[])(this.results[1]));
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.3038")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class AdminGetBlockCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal AdminGetBlockCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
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
        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")]
        public byte[] data_block {
            get {
                this.RaiseExceptionIfNecessary();
                return ((byte[])(this.results[1]));
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.3038")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class DownloadFilesInfoCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal DownloadFilesInfoCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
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
        public int download_man_id {
            get {
                this.RaiseExceptionIfNecessary();
                return ((int)(this.results[1]));
            }
        }
        
        /// <remarks/>
        public int dlModeActual {
            get {
                this.RaiseExceptionIfNecessary();
                return ((int)(this.results[2]));
            }
        }
        
        /// <remarks/>
        public string download_info {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[3]));
            }
        }
    }

#pragma warning restore 1591
