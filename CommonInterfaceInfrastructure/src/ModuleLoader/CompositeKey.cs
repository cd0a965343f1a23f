/*
 * Pairs two independently typed public fields into one value-type key.
 */
namespace ModuleLoader
{

    public struct CompositeKey<T, T1>
    {
        public T Key1;
        public T1 Key2;
    }
}
