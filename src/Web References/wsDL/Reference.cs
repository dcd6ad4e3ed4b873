/*
 * Calls the remote GetGameDetailSequence SOAP operation with a game service ID and an IP address,
 * and returns its reply as a GameDetailResult. The endpoint address is taken from the application
 * settings when the proxy is constructed.
 */
namespace ValmeRia.wsDL {
    
    
    /// <summary>
    ///   Client proxy of the download web service wsBetaKeyDownload.
    /// </summary>
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    [global::System.Web.Services.WebServiceBindingAttribute(Name="wsBetaKeyDownloadSoap", Namespace="http://tempuri.org/")]
    public partial class wsBetaKeyDownload : global::System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        public wsBetaKeyDownload() {
            // The setting is read once here, so a later change to it reaches only proxies built
            // afterwards.
            this.Url = global::ValmeRia.Properties.Settings.Default.ValmeRia_wsDL_wsBetaKeyDownload;
        }
        
        [global::System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/GetGameDetailSequence", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=global::System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=global::System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public global::ValmeRia.ValmeRia.GameDetailResult GetGameDetailSequence(int gameServiceID, string ipAddress) {
            // The argument order must match the operation's wrapped request; a SOAP fault surfaces
            // as an exception thrown from Invoke.
            object[] results = this.Invoke("GetGameDetailSequence", new object[] {
                        gameServiceID,
                        ipAddress});
            // The wrapped response carries one return value, at index 0.
            return ((global::ValmeRia.ValmeRia.GameDetailResult)(results[0]));
        }
    }
}
