#pragma warning disable 1591

namespace Welrera.Retail.BillPlugin.View {
    
    
    /// <summary>
    /// BatchSelector
    /// </summary>
    public partial class BatchSelector : Welrera.Retail.Common.Controls.BaseSelectorWindow, System.Windows.Markup.IComponentConnector, System.Windows.Markup.IStyleConnector {
        
        
        #line 108 "..\..\..\View\BatchSelector.xaml"
        internal System.Windows.Controls.TextBox SearchTextBox;
        
        #line default
        #line hidden

        
        #line 109 "..\..\..\View\BatchSelector.xaml"
        internal System.Windows.Controls.DataGrid dataGrid;
        
        #line default
        #line hidden

        
        #line 186 "..\..\..\View\BatchSelector.xaml"
        internal System.Windows.Controls.Button btnInput;
        
        #line default
        #line hidden

        
        #line 189 "..\..\..\View\BatchSelector.xaml"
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
            System.Uri resourceLocater = new System.Uri("/Welrera.Retail.BillPlugin;component/view/batchselector.xaml", System.UriKind.Relative);
            
            #line 1 "..\..\..\View\BatchSelector.xaml"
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
            
            #line 23 "..\..\..\View\BatchSelector.xaml"
            ((Welrera.Retail.BillPlugin.View.BatchSelector)(target)).KeyDown += new System.Windows.Input.KeyEventHandler(this.Base_OnKeyDown);
            
            #line default
            #line hidden
            
            #line 63 "..\..\..\View\BatchSelector.xaml"
            ((Welrera.Retail.BillPlugin.View.BatchSelector)(target)).KeyUp += new System.Windows.Input.KeyEventHandler(this.BatchSelector_OnKeyUp);
            
            #line default
            #line hidden
            return;
            case 2:
            this.SearchTextBox = ((System.Windows.Controls.TextBox)(target));
            
            #line 108 "..\..\..\View\BatchSelector.xaml"
            this.SearchTextBox.Loaded += new System.Windows.RoutedEventHandler(this.txt_Load);
            
            #line default
            #line hidden
            return;
            case 3:
            this.dataGrid = ((System.Windows.Controls.DataGrid)(target));
            
            #line 109 "..\..\..\View\BatchSelector.xaml"
            this.dataGrid.LoadingRow += new System.EventHandler<System.Windows.Controls.DataGridRowEventArgs>(this.dataGrid_LoadingRow);
            
            #line default
            #line hidden
            
            #line 110 "..\..\..\View\BatchSelector.xaml"
            this.dataGrid.Loaded += new System.Windows.RoutedEventHandler(this.grid_Load);
            
            #line default
            #line hidden
            return;
            case 5:
            this.btnInput = ((System.Windows.Controls.Button)(target));
            return;
            case 6:
            this.btnCancel = ((System.Windows.Controls.Button)(target));
            return;
            }
            this._contentLoaded = true;
        }
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        void System.Windows.Markup.IStyleConnector.Connect(int connectionId, object target) {
            if (connectionId == 4)
            {
            
            #line 148 "..\..\..\View\BatchSelector.xaml"
            ((System.Windows.Controls.TextBox)(target)).KeyDown += new System.Windows.Input.KeyEventHandler(this.TextBox_KeyDown);
            
            #line default
            #line hidden
            
            #line 149 "..\..\..\View\BatchSelector.xaml"
            ((System.Windows.Controls.TextBox)(target)).TextChanged += new System.Windows.Controls.TextChangedEventHandler(this.TextBox_TextChanged4);
            
            #line default
            #line hidden
            }
        }
    }
}

#pragma warning restore 1591
