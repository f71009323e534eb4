using Syncfusion.Maui.Charts;

namespace CybeTra.ContentViews;

public partial class GrowingConditionsCurrentPartialView : BasePartialView
{
    public GrowingConditionsCurrentPartialView()
    {
        // The base constructor has already subscribed to BindingContextChanged before this loads
        // the XAML.
        InitializeComponent();
    }
}
