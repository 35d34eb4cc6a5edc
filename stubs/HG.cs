// Stand-in for the game's HG utility library: a read-only view of an array.
namespace HG
{
    public struct ReadOnlyArray<T>
    {
        private readonly T[] items;

        public ReadOnlyArray(T[] items)
        {
            this.items = items;
        }

        public int Length => items.Length;
        public T this[int index] => items[index];
    }
}
