namespace BELNONOR {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.42")]
    public delegate void ComponentsCompletedEventHandler(object sender, ComponentsCompletedEventArgs e);
}
