// Namespaces that files import without using any type from them.
namespace Json { }
namespace Core.Data.WOF { }
namespace Core.Server.Exceptions { }
namespace Core.Util { }
namespace Core.Utils { }
namespace Slots.Data { }
namespace Slots.Social { }
namespace UnitySlot.Model { }
namespace UnitySlot.Monobeh { }
namespace ServerClientCommon { }
