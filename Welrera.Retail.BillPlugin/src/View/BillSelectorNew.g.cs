#pragma warning disable 1591

namespace Welrera.Retail.BillPlugin.View {
    
    
    /// <summary>
    /// BillSelectorNew
    /// </summary>
    public partial class BillSelectorNew : Welrera.Retail.Common.Controls.BaseSelectorWindow, System.Windows.Markup.IComponentConnector {
        
        
        #line 43 "..\..\..\view\BillSelectorNew.xaml"
        internal System.Windows.Controls.DatePicker dpBeginTime;
        
        #line default
        #line hidden

        
        #line 69 "..\..\..\view\BillSelectorNew.xaml"
        internal System.Windows.Controls.DatePicker dpEndTime;
        
        #line default
        #line hidden

        
        #line 90 "..\..\..\view\BillSelectorNew.xaml"
        internal System.Windows.Controls.TextBox SearchTextBox;
        
        #line default
        #line hidden

        
        #line 109 "..\..\..\view\BillSelectorNew.xaml"
        internal System.Windows.Controls.DataGrid dataGrid;
        
        #line default
        #line hidden

        
        #line 189 "..\..\..\view\BillSelectorNew.xaml"
        internal System.Windows.Controls.Button btnInput;
        
        #line default
        #line hidden

        
        #line 192 "..\..\..\view\BillSelectorNew.xaml"
        internal System.Windows.Controls.Button btnCancel;
        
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
            System.Uri resourceLocater = new System.Uri("/Welrera.Retail.BillPlugin;component/view/billselectornew.xaml", System.UriKind.Relative);
            
            #line 1 "..\..\..\view\BillSelectorNew.xaml"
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
            
            #line 24 "..\..\..\view\BillSelectorNew.xaml"
            ((Welrera.Retail.BillPlugin.View.BillSelectorNew)(target)).KeyDown += new System.Windows.Input.KeyEventHandler(this.Base_OnKeyDown);
            
            #line default
            #line hidden
            
            #line 65 "..\..\..\view\BillSelectorNew.xaml"
            ((Welrera.Retail.BillPlugin.View.BillSelectorNew)(target)).KeyUp += new System.Windows.Input.KeyEventHandler(this.Bills_OnKeyUp);
            
            #line default
            #line hidden
            
            #line 66 "..\..\..\view\BillSelectorNew.xaml"
            ((Welrera.Retail.BillPlugin.View.BillSelectorNew)(target)).PreviewKeyDown += new System.Windows.Input.KeyEventHandler(this.BillSelector_PreviewKeyDown);
            
            #line default
            #line hidden
            return;
            case 2:
            this.dpBeginTime = ((System.Windows.Controls.DatePicker)(target));
            
            #line 43 "..\..\..\view\BillSelectorNew.xaml"
            this.dpBeginTime.KeyUp += new System.Windows.Input.KeyEventHandler(this.dp_KeyUp);
            
            #line default
            #line hidden
            return;
            case 3:
            this.dpEndTime = ((System.Windows.Controls.DatePicker)(target));
            
            #line 69 "..\..\..\view\BillSelectorNew.xaml"
            this.dpEndTime.KeyUp += new System.Windows.Input.KeyEventHandler(this.dp_KeyUp);
            
            #line default
            #line hidden
            return;
            case 4:
            this.SearchTextBox = ((System.Windows.Controls.TextBox)(target));
            
            #line 90 "..\..\..\view\BillSelectorNew.xaml"
            this.SearchTextBox.Loaded += new System.Windows.RoutedEventHandler(this.txt_Load);
            
            #line default
            #line hidden
            return;
            case 5:
            this.dataGrid = ((System.Windows.Controls.DataGrid)(target));
            
            #line 109 "..\..\..\view\BillSelectorNew.xaml"
            this.dataGrid.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.dataGrid_SelectionChanged);
            
            #line default
            #line hidden
            return;
            case 6:
            this.btnInput = ((System.Windows.Controls.Button)(target));
            return;
            case 7:
            this.btnCancel = ((System.Windows.Controls.Button)(target));
            return;
            }
            this._contentLoaded = true;
        }
    }
}

#pragma warning restore 1591
