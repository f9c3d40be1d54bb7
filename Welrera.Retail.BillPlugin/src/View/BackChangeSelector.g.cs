#pragma warning disable 1591

namespace Welrera.Retail.BillPlugin.View {
    
    
    /// <summary>
    /// BackChangeSelector
    /// </summary>
    public partial class BackChangeSelector : System.Windows.Controls.UserControl, System.Windows.Markup.IComponentConnector, System.Windows.Markup.IStyleConnector {
        
        internal System.Windows.FrameworkElement dummyProp1;
        internal System.Windows.FrameworkElement dummyProp2;
        internal System.Windows.FrameworkElement dummyProp3;
        internal System.Windows.FrameworkElement dummyseno;
        internal System.Windows.Controls.DatePicker dpBeginDate;
        internal System.Windows.Controls.DatePicker dpEndDate;
        internal System.Windows.Controls.TextBox textcontainer;
        internal System.Windows.Controls.DataGrid OrderGrid;
        internal System.Windows.Controls.DataGrid OrderDetailGrid;
        internal System.Windows.Controls.DataGridTemplateColumn NumCurrHeader;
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
            System.Uri resourceLocater = new System.Uri("/Welrera.Retail.BillPlugin;component/view/backchangeselector.xaml", System.UriKind.Relative);
            System.Windows.Application.LoadComponent(this, resourceLocater);
        }
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target) {
            switch (connectionId)
            {
            case 1:
            ((Welrera.Retail.BillPlugin.View.BackChangeSelector)(target)).KeyUp += new System.Windows.Input.KeyEventHandler(this.Bills_OnKeyUp);
            ((Welrera.Retail.BillPlugin.View.BackChangeSelector)(target)).Loaded += new System.Windows.RoutedEventHandler(this.BCLoaded);
            return;
            case 2:
            this.dummyProp1 = ((System.Windows.FrameworkElement)(target));
            return;
            case 3:
            this.dummyProp2 = ((System.Windows.FrameworkElement)(target));
            return;
            case 4:
            this.dummyProp3 = ((System.Windows.FrameworkElement)(target));
            return;
            case 5:
            this.dummyseno = ((System.Windows.FrameworkElement)(target));
            return;
            case 6:
            this.dpBeginDate = ((System.Windows.Controls.DatePicker)(target));
            return;
            case 7:
            this.dpEndDate = ((System.Windows.Controls.DatePicker)(target));
            return;
            case 8:
            this.textcontainer = ((System.Windows.Controls.TextBox)(target));
            return;
            case 9:
            this.OrderGrid = ((System.Windows.Controls.DataGrid)(target));
            this.OrderGrid.Initialized += new System.EventHandler(this.dataGrid_Initialized);
            return;
            case 10:
            this.OrderDetailGrid = ((System.Windows.Controls.DataGrid)(target));
            this.OrderDetailGrid.Initialized += new System.EventHandler(this.dataGrid_Initialized);
            return;
            case 11:
            this.NumCurrHeader = ((System.Windows.Controls.DataGridTemplateColumn)(target));
            return;
            }
            this._contentLoaded = true;
        }
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        void System.Windows.Markup.IStyleConnector.Connect(int connectionId, object target) {
            if (connectionId == 12)
            {
            ((System.Windows.Controls.TextBox)(target)).GotFocus += new System.Windows.RoutedEventHandler(this.xcount_GotFocus);
            ((System.Windows.Controls.TextBox)(target)).AddHandler(System.Windows.Controls.Validation.ErrorEvent, new System.EventHandler<System.Windows.Controls.ValidationErrorEventArgs>(this.xcount_Error));
            }
        }
    }
}

#pragma warning restore 1591
