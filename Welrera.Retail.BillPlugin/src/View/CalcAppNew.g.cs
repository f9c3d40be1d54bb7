#pragma warning disable 1591

namespace Welrera.Retail.BillPlugin.View {
    
    
    /// <summary>
    /// CalcAppNew
    /// </summary>
    public partial class CalcAppNew : System.Windows.Controls.UserControl, System.Windows.Markup.IComponentConnector {
        
        
        #line 51 "..\..\..\UserControl\CalcAppNew.xaml"
        internal System.Windows.Controls.TextBox txtNumber;
        
        #line default
        #line hidden

        
        #line 201 "..\..\..\UserControl\CalcAppNew.xaml"
        internal System.Windows.Controls.TextBox txtDisPrice;
        
        #line default
        #line hidden

        
        #line 316 "..\..\..\UserControl\CalcAppNew.xaml"
        internal System.Windows.Controls.Button appBtnConfirm;
        
        #line default
        #line hidden
        private bool _contentLoaded;

        /// <summary>
        /// InitializeComponent
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        public void InitializeComponent() {
            if (_contentLoaded) {
                return;
            }
            _contentLoaded = true;
            System.Uri resourceLocater = new System.Uri("/Welrera.Retail.BillPlugin;component/usercontrol/calcappnew.xaml", System.UriKind.Relative);
            
            #line 1 "..\..\..\UserControl\CalcAppNew.xaml"
            System.Windows.Application.LoadComponent(this, resourceLocater);
            
            #line default
            #line hidden
        }
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target) {
            switch (connectionId)
            {
            case 1:
            
            #line 12 "..\..\..\UserControl\CalcAppNew.xaml"
            ((Welrera.Retail.BillPlugin.View.CalcAppNew)(target)).KeyDown += new System.Windows.Input.KeyEventHandler(this.CalcAppNew_KeyDown);
            
            #line default
            #line hidden
            
            #line 20 "..\..\..\UserControl\CalcAppNew.xaml"
            ((Welrera.Retail.BillPlugin.View.CalcAppNew)(target)).Loaded += new System.Windows.RoutedEventHandler(this.CalcApp_Loaded);
            
            #line default
            #line hidden
            return;
            case 2:
            this.txtNumber = ((System.Windows.Controls.TextBox)(target));
            
            #line 51 "..\..\..\UserControl\CalcAppNew.xaml"
            this.txtNumber.KeyUp += new System.Windows.Input.KeyEventHandler(this.txtNumber_KeyUp);
            
            #line default
            #line hidden
            
            #line 55 "..\..\..\UserControl\CalcAppNew.xaml"
            this.txtNumber.LostFocus += new System.Windows.RoutedEventHandler(this.txtNumber_LostFocus);
            
            #line default
            #line hidden
            return;
            case 3:
            this.txtDisPrice = ((System.Windows.Controls.TextBox)(target));
            
            #line 201 "..\..\..\UserControl\CalcAppNew.xaml"
            this.txtDisPrice.KeyUp += new System.Windows.Input.KeyEventHandler(this.txtDisPrice_KeyUp);
            
            #line default
            #line hidden
            
            #line 205 "..\..\..\UserControl\CalcAppNew.xaml"
            this.txtDisPrice.LostFocus += new System.Windows.RoutedEventHandler(this.txtDisPrice_LostFocus);
            
            #line default
            #line hidden
            return;
            case 4:
            this.appBtnConfirm = ((System.Windows.Controls.Button)(target));
            return;
            }
            this._contentLoaded = true;
        }
    }
}

#pragma warning restore 1591
