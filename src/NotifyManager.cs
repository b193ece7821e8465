/*
 * Acts as a static message bus: handlers registered under a string are combined into one multicast
 * Notification delegate, and sending that string calls them all with the given object or null.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class NotifyManager : MonoBehaviour {

    public NotifyManager() {
    }


    // Use this for initialization
    void Start() {
    }

    private static Dictionary<string, Notification> callbacks = new Dictionary<string, Notification>();

    public static void RegisterNotification(string message, Notification method) {
        // A second registration is chained onto the existing delegate, so both handlers run, in
        // the order they were registered.
        if (callbacks.ContainsKey(message))
            callbacks[message] += method;
        else
            callbacks.Add(message, method);
    }

    public static void SendNotification(string message) {
        // Messages with no registered handler are ignored.
        if (callbacks.ContainsKey(message))
            callbacks[message](null);
    }

    public static void SendNotification(string message, object param) {
        if (callbacks.ContainsKey(message))
            callbacks[message](param);
    }

}
