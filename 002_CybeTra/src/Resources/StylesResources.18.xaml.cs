using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Devices;

namespace CybeTra.Resources;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class StylesResources : ResourceDictionary
{
    public StylesResources()
    {
        InitializeComponent();
#if ANDROID
        var filterMediumTextSize = 0.0;
        var filterSmallTextSize = 0.0;

        var displayDensity = DeviceDisplay.MainDisplayInfo.Density;
        switch (DeviceDisplay.MainDisplayInfo.Height)
        {
            case <= 800:
                {
                    switch (DeviceDisplay.MainDisplayInfo.Width)
                    {
                        case <= 512:
                            filterMediumTextSize = 6 / displayDensity;
                            filterSmallTextSize = 5 / displayDensity;
                            break;
                        case <= 600:
                            filterMediumTextSize = 5.8 / displayDensity;
                            filterSmallTextSize = 4.8 / displayDensity;
                            break;
                        default:
                            filterMediumTextSize = 16;
                            filterSmallTextSize = 14;
                            break;
                    }

                    break;
                }
            case <= 1080:
                filterMediumTextSize = 10 / displayDensity;
                filterSmallTextSize = 9 / displayDensity;
                break;
            case <= 1280:
                filterMediumTextSize = 12 / displayDensity;
                filterSmallTextSize = 12 / displayDensity;
                break;
        }

        FilterMediumTextSize = (int)filterMediumTextSize;
        FilterSmallTextSize = (int)filterSmallTextSize;
#endif
    }
}
