// Stand-in for the IUnified asset: the serialized base of interface containers.
namespace IUnifiedContainerBase
{
    [System.Serializable]
    public abstract class IUnifiedContainerBase
    {
        public UnityEngine.Object ObjectField;
    }
}
