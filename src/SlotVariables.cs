using System.Collections.Generic;
using UnitySlot;

/// <summary>
/// The bundled "variables" data file: the server's address, the build's bundle version, the
/// slots address used when the server does not name one, and the default slot list.
/// </summary>
public class SlotVariables
{
    public string ServerUrl { get; set; }

    public string BundleVersion { get; set; }

    public string ProductionSlotsUrl { get; set; }

    public List<SlotInfo> Slots { get; set; }
}
