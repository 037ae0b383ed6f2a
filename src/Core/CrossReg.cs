/*
 * Holds one process-wide event dispatcher shared by all cross-challenge code.
 */
using Core.Events;

namespace Core
{
    public static class CrossReg
    {
        public static readonly CrossEventDispatcher EventDispatcher = new CrossEventDispatcher();
    }
}
