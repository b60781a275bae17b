// Stand-in for the Android device side (AndroidJavaClass/AndroidJavaObject): it records each call. The pay
// calls (weichatPay, payV2) answer unpaid: "false" to Global.CallbackAndroid_Pay at the next frame, as the
// native callback would arrive. Only a test's own call may answer paid.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        /// <summary>Every call made: class name, method, arguments.</summary>
        public static readonly List<object[]> Calls = new List<object[]>();

        protected readonly string className;

        public AndroidJavaObject(string className) { this.className = className; }

        public void Call(string methodName, params object[] args) { Record(methodName, args); }
        public void CallStatic(string methodName, params object[] args) { Record(methodName, args); }
        public T GetStatic<T>(string fieldName) { return (T)(object)new AndroidJavaObject(className + "." + fieldName); }

        void Record(string methodName, object[] args)
        {
            Calls.Add(new object[] { className, methodName, args });
            if (methodName == "weichatPay" || methodName == "payV2")
                Player.Message("Global", "CallbackAndroid_Pay", "false");
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
