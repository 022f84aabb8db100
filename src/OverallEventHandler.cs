/*
 * Lazily creates a single shared instance that exposes one public Action field, which callers can
 * subscribe to or invoke.
 */
using UnityEngine;
using System;

public class OverallEventHandler {
	#region 全局单例
	private static OverallEventHandler instance;

	private OverallEventHandler() {}

	public static OverallEventHandler Instance {
		get {
			if (instance == null) {
				instance = new OverallEventHandler();
			}
			return instance;
		}
	}
	#endregion

	/// <summary>
	/// Null until a handler is added, so calling code must null-check it before invoking.
	/// </summary>
	public Action OnPlayerChooseLevelTriggerInteractionEvent;
}
