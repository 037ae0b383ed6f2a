/*
 * Generic contract to build, reset and recycle items of type T.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CrossChallenge {
    public interface IObjectBuilder<T>
    {
        T BuildItem();

        void ResetItem(T item);

        void RecycleItem(T item);
    }
}
