namespace PrivoLor
{
    [System.Diagnostics.DebuggerNonUserCode()]
    [System.CodeDom.Compiler.GeneratedCode("Microsoft.VisualStudio.Tools.Office.ProgrammingModel.dll", "10.0.0.0")]
    internal sealed class ThisRibbonCollection : Microsoft.Office.Tools.Ribbon.RibbonReadOnlyCollection
    {
        
        internal ThisRibbonCollection this[Microsoft.Office.Interop.Outlook.Inspector inspector]
        {
            get
            {
                return this.GetRibbonContextCollection<ThisRibbonCollection>(inspector);
            }
        }
        
        internal ThisRibbonCollection this[Microsoft.Office.Interop.Outlook.Explorer explorer]
        {
            get
            {
                return this.GetRibbonContextCollection<ThisRibbonCollection>(explorer);
            }
        }
        
        internal NewMsgRibbon SelleNoRibbon
        {
            get
            {
                return this.GetRibbon<NewMsgRibbon>();
            }
        }
        
        internal ExistingMsgRibbon ExistingMsgRibbon
        {
            get
            {
                return this.GetRibbon<ExistingMsgRibbon>();
            }
        }
    }
}
