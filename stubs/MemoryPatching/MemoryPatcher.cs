// Stand-in for MemoryPatching.MemoryPatcher. The real one decodes strings the project hides from
// a reader; they stay hidden: this one decodes nothing and returns a value made from the offset
// alone (distinct per offset, usable inside a control ID), so that its callers run.
namespace MemoryPatching
{
    public static class MemoryPatcher
    {
        public static string DecryptString(int offset)
        {
            return "mp" + offset + "_";
        }
    }
}
