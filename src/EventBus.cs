/*
 * Keeps a static set of bindings per event type and calls both callbacks of each binding when an
 * event is raised. Raise iterates over a copy, so handlers may register or deregister during
 * dispatch; the Contains check skips bindings removed mid-dispatch, and bindings added
 * mid-dispatch first hear the next raise.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class EventBus<T> where T : IEvent {
  /// <summary>
  /// A set, so registering the same binding twice still delivers each event to it once.
  /// </summary>
  static readonly HashSet<IEventBinding<T>> bindings = new HashSet<IEventBinding<T>>();
  public static void Register(EventBinding<T> binding) => bindings.Add(binding);
  public static void Deregister(EventBinding<T> binding) => bindings.Remove(binding);

  public static void Raise(T @event) {
    foreach (var binding in new HashSet<IEventBinding<T>>(bindings)) {
      if (bindings.Contains(binding)) {
        binding.OnEvent(@event);
        binding.OnEventNoArgs();
      }
    }
  }

  static void Clear() {
    Debug.Log($"Clearing {typeof(T).Name} bindings");
    bindings.Clear();
  }
}
