// Stand-in for Stan's Assets' common code (SA.Common.Pattern.Singleton, SA.Common.Models.Result and Error), on which its billing and sign-in plugins build.
using System;
using System.Collections;
using UnityEngine;

namespace SA.Common.Pattern
{
    /// <summary>The one script of its kind, made on an object of its own at first use and kept across scenes.</summary>
    public abstract class Singleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        static T instance;

        public static T Instance
        {
            get
            {
                if (instance == null)
                {
                    GameObject gameObject = new GameObject(typeof(T).Name);
                    DontDestroyOnLoad(gameObject);
                    instance = gameObject.AddComponent<T>();
                }
                return instance;
            }
        }

        /// <summary>Runs the action on the next frame, as the native side answers a call.</summary>
        protected void CallNextFrame(Action action)
        {
            StartCoroutine(NextFrame(action));
        }

        static IEnumerator NextFrame(Action action)
        {
            yield return null;
            action();
        }
    }
}

namespace SA.Common.Models
{
    public class Error
    {
        public int Code;
        public string Message;

        public Error(int code, string message)
        {
            Code = code;
            Message = message;
        }
    }

    /// <summary>The outcome of a native call: succeeded unless it holds an error.</summary>
    public class Result
    {
        public Error Error;

        public Result()
        {
        }

        public Result(Error error)
        {
            Error = error;
        }

        public bool IsSucceeded
        {
            get { return Error == null; }
        }
    }
}
