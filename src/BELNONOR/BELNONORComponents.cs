using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Web.Services;
using System.Web.Services.Protocols;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System.Xml.Serialization;
namespace BELNONOR
{

/// <remarks/>
[System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.42")]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Web.Services.WebServiceBindingAttribute(Name = "BELNONORComponentsSoap", Namespace = "http://tempuri.org/")]
public partial class BELNONORComponents : System.Web.Services.Protocols.SoapHttpClientProtocol
{

    private System.Threading.SendOrPostCallback ComponentsOperationCompleted;

    private System.Threading.SendOrPostCallback GetComponentOperationCompleted;

    private ComponentsCompletedEventHandler ComponentsCompletedEvent;

    private GetComponentCompletedEventHandler GetComponentCompletedEvent;

    /// <remarks/>
    public BELNONORComponents()
    {
            this.Url = AppEngine.ServiceHost.Url("http://components.example/BELNONORComponents.asmx");
    }

    /// <remarks/>
    public event ComponentsCompletedEventHandler ComponentsCompleted
    {
        add { ComponentsCompletedEvent += value; }
        remove { ComponentsCompletedEvent -= value; }
    }

    /// <remarks/>
    public event GetComponentCompletedEventHandler GetComponentCompleted
    {
        add { GetComponentCompletedEvent += value; }
        remove { GetComponentCompletedEvent -= value; }
    }

    /// <remarks/>
    [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/Components", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
    public string[] Components(string version)
    {
        object[] results = this.Invoke("Components", new object[] {
                    version});
        return ((string[])(results[0]));
    }

    /// <remarks/>
    public System.IAsyncResult BeginComponents(string version, System.AsyncCallback callback, object asyncState)
    {
        return this.BeginInvoke("Components", new object[] {
                    version}, callback, asyncState);
    }

    /// <remarks/>
    public string[] EndComponents(System.IAsyncResult asyncResult)
    {
        object[] results = this.EndInvoke(asyncResult);
        return ((string[])(results[0]));
    }

    /// <remarks/>
    public void ComponentsAsync(string version)
    {
        this.ComponentsAsync(version, null);
    }

    /// <remarks/>
    public void ComponentsAsync(string version, object userState)
    {
        if ((this.ComponentsOperationCompleted == null))
        {
            this.ComponentsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnComponentsOperationCompleted);
        }
        this.InvokeAsync("Components", new object[] {
                    version}, this.ComponentsOperationCompleted, userState);
    }

    private void OnComponentsOperationCompleted(object arg)
    {
        if ((this.ComponentsCompletedEvent != null))
        {
            System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
            ComponentsCompletedEventHandler onComponentsCompletedEvent = ComponentsCompletedEvent;
            if (onComponentsCompletedEvent != null)
            {
                onComponentsCompletedEvent.Invoke(this, new ComponentsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }

        }
    }

    /// <remarks/>
    [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/GetComponent", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
    public string GetComponent(string componentName, string version, string credentials)
    {
        object[] results = this.Invoke("GetComponent", new object[] {
                    componentName,
                    version,
                    credentials});
        return ((string)(results[0]));
    }

    /// <remarks/>
    public System.IAsyncResult BeginGetComponent(string componentName, string version, string credentials, System.AsyncCallback callback, object asyncState)
    {
        return this.BeginInvoke("GetComponent", new object[] {
                    componentName,
                    version,
                    credentials}, callback, asyncState);
    }

    /// <remarks/>
    public string EndGetComponent(System.IAsyncResult asyncResult)
    {
        object[] results = this.EndInvoke(asyncResult);
        return ((string)(results[0]));
    }

    /// <remarks/>
    public void GetComponentAsync(string componentName, string version, string credentials)
    {
        this.GetComponentAsync(componentName, version, credentials, null);
    }

    /// <remarks/>
    public void GetComponentAsync(string componentName, string version, string credentials, object userState)
    {
        if ((this.GetComponentOperationCompleted == null))
        {
            this.GetComponentOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetComponentOperationCompleted);
        }
        this.InvokeAsync("GetComponent", new object[] {
                    componentName,
                    version,
                    credentials}, this.GetComponentOperationCompleted, userState);
    }

    private void OnGetComponentOperationCompleted(object arg)
    {
        if ((this.GetComponentCompletedEvent != null))
        {
            System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
            GetComponentCompletedEventHandler onGetComponentCompletedEvent = GetComponentCompletedEvent;
            if (onGetComponentCompletedEvent != null)
            {
                onGetComponentCompletedEvent.Invoke(this, new GetComponentCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }

        }
    }

    /// <remarks/>
    new public void CancelAsync(object userState)
    {
        base.CancelAsync(userState);
    }
}
}
