// Stand-in for the Firebase SDK (Firebase.App, Firebase.Analytics): the dependency check answers
// Available; each analytics event is recorded with its parameters, in memory and in the log.
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using UnityEngine;

[assembly: InternalsVisibleTo("GameTests")]

namespace Firebase
{
    public enum DependencyStatus
    {
        Available,
        UnavailableDisabled,
        UnavailableInvalid,
        UnavailableMissing,
        UnavailablePermission,
        UnavailableUpdaterequired,
        UnavailableUpdating,
        UnavailableOther,
    }

    public static class FirebaseApp
    {
        /// <summary>
        /// Answers Available at once without checking anything; Firebase's own check looks at the
        /// device's Google Play services and can report the other statuses.
        /// </summary>
        public static Task<DependencyStatus> CheckAndFixDependenciesAsync()
        {
            return Task.FromResult(DependencyStatus.Available);
        }
    }
}

namespace Firebase.Analytics
{
    public static class FirebaseAnalytics
    {
        internal static readonly List<string> s_Events = new List<string>();

        static void Record(string entry)
        {
            lock (s_Events)
            {
                s_Events.Add(entry);
            }
            Debug.Log("Firebase event " + entry);
        }

        public static void LogEvent(string name)
        {
            Record(name);
        }

        public static void LogEvent(string name, string parameterName, string parameterValue)
        {
            Record(name + " " + parameterName + "=" + parameterValue);
        }

        public static void LogEvent(string name, string parameterName, int parameterValue)
        {
            Record(name + " " + parameterName + "=" + parameterValue);
        }
    }
}
