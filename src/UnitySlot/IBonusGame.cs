namespace UnitySlot
{
    /// <summary>
    /// A bonus game that MainBonusController starts by its super game keyword.
    /// </summary>
    public interface IBonusGame
    {
        void Init();
    }
}
