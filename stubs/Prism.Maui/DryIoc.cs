// Stand-in for DryIoc (DryIoc.ImTools): the ForEach extension the project imports.
namespace DryIoc.ImTools
{
    public static class ArrayTools
    {
        public static void ForEach<T>(this IEnumerable<T> source, Action<T> action)
        {
            foreach (var item in source)
            {
                action(item);
            }
        }
    }
}
