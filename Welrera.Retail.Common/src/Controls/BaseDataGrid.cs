/*
 * Selects the data item behind whatever element the left button goes down on, and puts back on
 * button release the border brush the grid had when it loaded.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;


namespace Welrera.Retail.Common.Controls
{
    public class BaseDataGrid : DataGrid
    {
        
        public BaseDataGrid()
        {
            this.AddHandler(DataGrid.MouseLeftButtonDownEvent, new MouseButtonEventHandler(delegate(object sender, MouseButtonEventArgs e)
            {
                FrameworkElement source = e.OriginalSource as FrameworkElement;
                // The click often lands on a text Run or similar FrameworkContentElement, which is
                // not a FrameworkElement, so both types are checked to reach its DataContext.
                if (source != null)
                    this.SelectedItem = source.DataContext;
                else if (e.OriginalSource is FrameworkContentElement)
                    this.SelectedItem = ((FrameworkContentElement)e.OriginalSource).DataContext;
            })); 
            
            this.MouseLeftButtonUp += new MouseButtonEventHandler(BaseDataGrid_MouseLeftButtonUp);
            this.Loaded += new RoutedEventHandler(BaseDataGrid_Loaded); 
        }

        void BaseDataGrid_Loaded(object sender, RoutedEventArgs e)
        {
            // Captured once at load, so later border changes are undone on the next button
            // release.
            brush = this.BorderBrush;
        }

        void BaseDataGrid_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            this.BorderBrush = brush;
        }

        Brush brush;
        
    }
}
