/*
 * Holds enums for visibility, data availability and column count, with the last two nested under a
 * class for the phenomena stream content view.
 */
namespace CybeTra.Common
{
    public static class VisualStates
    {
        public enum Visibility 
        {
            Visible,
            NotVisible,
        }

        public static class PhenomenaStreamContentView
        {
            public enum DataAvailability
            {
                Available,
                NotAvailable,
            }
            public enum NumberOfColumns
            {
                Single,
                TwoColumns
            }
        }
    }
}
