/*
 * Enumerations for tween settings: play direction with signed values, loop styles, pointer
 * triggers, and shake targets.
 */
using UnityEngine;

namespace uTools {
	public enum Direction {
		Reverse = -1,
		Toggle = 0,
		Forward = 1,
	}

	public enum LoopStyle {
		Once,
		Loop,
		PingPong
	}

	public enum Trigger {
		OnPointerEnter,
		OnPointerDown,
		OnPointerClick,
		OnPointerUp,
		OnPointerExit,
	}

	public enum ShakeType {
		ePosition,
		eScale,
		eRotation,
	}
}
