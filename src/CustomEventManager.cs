using UnityEngine;
using System.Collections.Generic;

public class CustomEventManager {

	public delegate void EventHandler(params object[] all_params);

	private Dictionary<string, List<EventHandler>> event_handlers = new Dictionary<string, List<EventHandler>> ();

	private static CustomEventManager instance;

	/// <summary>
	/// Created on first call, without locking.
	/// </summary>
	public static CustomEventManager Instance(){
		if (null == instance) {
			instance = new CustomEventManager ();
		}

		return instance;
	}

	public void RegisterEvent(string event_name, EventHandler event_handler){
		if(false == event_handlers.ContainsKey (event_name)){
			event_handlers.Add (event_name, new List<EventHandler>());
		}

		// A handler registered twice is called twice.
		event_handlers [event_name].Add (event_handler);
	}

	/// <summary>
	/// Removes only the first matching entry.
	/// </summary>
	public void UnRegisterEvent(string event_name, EventHandler event_hander){
		if (true == event_handlers.ContainsKey (event_name)) {
			List<EventHandler> list = event_handlers [event_name];
			for (int i = 0;i < list.Count; i++) {
				if (list[i] == event_hander) {
					list.RemoveAt (i);
					return;
				}
			}
		}
	}

	public void PostEvent(string event_name, params object[] all_params){
		if (true == event_handlers.ContainsKey (event_name)) {
			List<EventHandler> list = event_handlers [event_name];
			// Count is re-read on each pass, so handlers added during a post run in that post; when a
			// handler removes itself (or one before it), the next one moved down to this index.
			for (int i = 0;i < list.Count; i++) {
				EventHandler handler = list [i];
				handler (all_params);
				if (i < list.Count && list [i] != handler) {
					i--;
				}
			}
		}
	}
}
