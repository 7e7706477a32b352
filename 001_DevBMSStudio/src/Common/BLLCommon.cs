using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;

namespace DevBMSStudio.Common
{
    /// <summary>
    /// State and helpers shared by the whole studio.
    /// </summary>
    public static class BLLCommon
    {
        public static StudioCtrl studioCtrl = new StudioCtrl();

        /// <summary>
        /// 通讯发送入口：帧数组、是否显示对话框、操作名称
        /// </summary>
        public static Action<object[], bool, string> CommandAction;

        /// <summary>
        /// 协议文件全路径
        /// </summary>
        public static string main_RtuFilePath;

        /// <summary>
        /// 升级程序进程
        /// </summary>
        public static Process mainProcess = new Process();

        [DllImport("user32.dll")]
        private static extern bool ShowWindowAsync(IntPtr hWnd, int cmdShow);

        [DllImport("user32.dll")]
        private static extern bool SetForegroundWindow(IntPtr hWnd);

        private const int SW_RESTORE = 9;

        /// <summary>
        /// Brings the running copy of the instance's program to the front.
        /// </summary>
        public static void HandleRunningInstance(Process instance)
        {
            foreach (Process running in Process.GetProcessesByName(Path.GetFileNameWithoutExtension(instance.StartInfo.FileName)))
            {
                ShowWindowAsync(running.MainWindowHandle, SW_RESTORE);
                SetForegroundWindow(running.MainWindowHandle);
            }
        }

        /// <summary>
        /// Formats the value with as many decimals as the scale has: 0.01 gives 2.
        /// </summary>
        public static string GeDataByScale(decimal scale, decimal value)
        {
            return value.ToString("F" + scale.Scale);
        }

        /// <summary>
        /// Deep copy of a model: linked models are copied too, event subscribers are not.
        /// </summary>
        public static T Copy<T>(T source)
        {
            return (T)DeepCopy(source, new Dictionary<object, object>(ReferenceEqualityComparer.Instance));
        }

        private static readonly MethodInfo memberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

        private static object DeepCopy(object source, Dictionary<object, object> copies)
        {
            if (source == null || source is string || source is Delegate || source.GetType().IsValueType)
                return source;
            if (copies.TryGetValue(source, out object done))
                return done;

            object copy = memberwiseClone.Invoke(source, null);
            copies[source] = copy;
            if (copy is Array array)
            {
                for (int i = 0; i < array.Length; i++)
                    array.SetValue(DeepCopy(array.GetValue(i), copies), i);
                return copy;
            }
            for (Type type = source.GetType(); type != null; type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object value = field.GetValue(source);
                    field.SetValue(copy, value is Delegate ? null : DeepCopy(value, copies));
                }
            }
            return copy;
        }

        /// <summary>
        /// Hex text of the first length bytes: "01 04 10 00".
        /// </summary>
        public static string GetMessage(byte[] data, int length)
        {
            return BitConverter.ToString(data, 0, length).Replace('-', ' ');
        }
    }
}
