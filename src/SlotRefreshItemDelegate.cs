/// <summary>
/// The hall's selected slot changed to position; useSoundSwitch plays the switch sound.
/// </summary>
public delegate void SlotRefreshItemDelegate(int position, bool useSoundSwitch);
