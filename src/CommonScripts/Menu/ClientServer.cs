/*
 * Sends requests to a server and dispatches its reply lines to methods marked [ResponseHandler].
 * AutoResponseSubscriber registers every MonoBehaviour on its object at Awake and removes them at
 * destroy. DoRequest fetches ServerUrl/service/method. Each line of the response is matched
 * against handler keys, and every matching method is invoked with no arguments. ServerInteraction
 * also polls network reachability and raises NetworkAvailabilityChanged on the GEvents bus when it
 * changes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace ND.ClientServer
{
    [AttributeUsage(AttributeTargets.Method)]
    public class ResponseHandlerAttribute : Attribute
    {
        public ResponseHandlerAttribute(string service, string method)
        {
            // Joins service and method with a slash, the form reply lines are matched against;
            // service Shop and method Buy give Shop/Buy.
            Key = service + "/" + method;
        }

        public string Key { get; private set; }
    }

    public class AutoResponseSubscriber : MonoBehaviour
    {
        private void Awake()
        {
            foreach (var component in GetComponents<MonoBehaviour>())
            {
                ServerInteraction.Subscribe(component);
            }
        }

        private void OnDestroy()
        {
            foreach (var component in GetComponents<MonoBehaviour>())
            {
                ServerInteraction.Unsubscribe(component);
            }
        }
    }

    public class ServerInteraction : MonoBehaviour
    {
        private class Handler
        {
            public string Key;
            public MonoBehaviour Target;
            public MethodInfo Method;
        }

        private static readonly List<Handler> m_handlers = new List<Handler>();

        public string ServerUrl;

        private NetworkReachability m_reachability;

        public static void Subscribe(MonoBehaviour target)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            // Scans from the concrete type up to, but not including, MonoBehaviour, so handlers
            // declared on intermediate base classes are found too.
            for (var type = target.GetType(); type != typeof(MonoBehaviour); type = type.BaseType)
            {
                foreach (var method in type.GetMethods(flags))
                {
                    foreach (ResponseHandlerAttribute attribute in method.GetCustomAttributes(typeof(ResponseHandlerAttribute), false))
                    {
                        // Entries are added without a duplicate check, so each Subscribe call for
                        // the same component adds another set, and its handlers then run once per
                        // set.
                        m_handlers.Add(new Handler { Key = attribute.Key, Target = target, Method = method });
                    }
                }
            }
        }

        public static void Unsubscribe(MonoBehaviour target)
        {
            m_handlers.RemoveAll(h => ReferenceEquals(h.Target, target));
        }

        public void DoRequest(string service, string method)
        {
            Debug.Log(Logs.Fmt("server: {0}/{1}", service, method));
            StartCoroutine(Request(service, method));
        }

        private IEnumerator Request(string service, string method)
        {
            // Trailing slashes on ServerUrl are trimmed so the path gets exactly one separator.
            var www = new WWW(ServerUrl.TrimEnd('/') + "/" + service + "/" + method);
            yield return www;

            // A failed request runs no handler.
            if (www.error != null)
            {
                Debug.LogWarning(Logs.Fmt("request {0}/{1} failed: {2}", service, method, www.error));
                yield break;
            }

            foreach (var line in www.text.Split('\n'))
            {
                // Trimming removes the carriage return from CRLF replies and any surrounding
                // spaces, so "Shop/Buy\r" still matches; blank lines match no key.
                var key = line.Trim();
                // A copy is iterated so handlers may subscribe or unsubscribe components while
                // running; destroyed targets are skipped by Unity's null check.
                foreach (var handler in m_handlers.ToArray())
                {
                    if (handler.Key == key && handler.Target != null)
                    {
                        // Handlers must take no parameters, since they are invoked with no
                        // arguments.
                        handler.Method.Invoke(handler.Target, null);
                    }
                }
            }
        }

        private void Start()
        {
            // Takes the starting state as the baseline, so no event is raised for it at startup.
            m_reachability = Application.internetReachability;
        }

        private void Update()
        {
            var reachability = Application.internetReachability;
            if (reachability != m_reachability)
            {
                m_reachability = reachability;
                // A change between two reachable kinds, such as carrier data to local area
                // network, also raises the event, with NetworkAvailable still true.
                ND.Network.NetworkAvailabilityChanged.Call(new ND.Network.NetworkAvailabilityChanged
                {
                    NetworkAvailable = reachability != NetworkReachability.NotReachable
                });
            }
        }
    }
}

namespace ND.Network
{
    [GEvents.EventDescription(HandlerRequirement = GEvents.HandlerRequirementType.NotRequired)]
    public class NetworkAvailabilityChanged : GEvents.ActionEvent<NetworkAvailabilityChanged>
    {
        public bool NetworkAvailable;
    }
}
