/*
 * Serializable IUnifiedContainer type for IGameProcess references.
 */
using System;

namespace Slots.Scripts.UI.Slots.Dolphins.ReelsState {
	[Serializable]
	public class IGameProcessContainer : IUnifiedContainer<IGameProcess> {}
}
