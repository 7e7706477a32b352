namespace DevBMSStudio.Properties {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "16.2.0.0")]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("BMS")]
        public string BoardModel {
            get {
                return ((string)(this["BoardModel"]));
            }
            set {
                this["BoardModel"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1")]
        public int TotalPackNum {
            get {
                return ((int)(this["TotalPackNum"]));
            }
            set {
                this["TotalPackNum"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1")]
        public uint PacksFlag {
            get {
                return ((uint)(this["PacksFlag"]));
            }
            set {
                this["PacksFlag"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool ParallelMonitor {
            get {
                return ((bool)(this["ParallelMonitor"]));
            }
            set {
                this["ParallelMonitor"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1")]
        public double RefreshInterval {
            get {
                return ((double)(this["RefreshInterval"]));
            }
            set {
                this["RefreshInterval"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1")]
        public int CommOverTime {
            get {
                return ((int)(this["CommOverTime"]));
            }
            set {
                this["CommOverTime"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("500")]
        public int LinkCommunOverTime {
            get {
                return ((int)(this["LinkCommunOverTime"]));
            }
            set {
                this["LinkCommunOverTime"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("3")]
        public int FaultToleranceNum {
            get {
                return ((int)(this["FaultToleranceNum"]));
            }
            set {
                this["FaultToleranceNum"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string MainPortName {
            get {
                return ((string)(this["MainPortName"]));
            }
            set {
                this["MainPortName"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("9600")]
        public int PortBaudRate {
            get {
                return ((int)(this["PortBaudRate"]));
            }
            set {
                this["PortBaudRate"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("8")]
        public int PortDataBits {
            get {
                return ((int)(this["PortDataBits"]));
            }
            set {
                this["PortDataBits"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("One")]
        public global::System.IO.Ports.StopBits PortStopBits {
            get {
                return ((global::System.IO.Ports.StopBits)(this["PortStopBits"]));
            }
            set {
                this["PortStopBits"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("None")]
        public global::System.IO.Ports.Parity PortParity {
            get {
                return ((global::System.IO.Ports.Parity)(this["PortParity"]));
            }
            set {
                this["PortParity"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(".")]
        public char DefaultPoint {
            get {
                return ((char)(this["DefaultPoint"]));
            }
            set {
                this["DefaultPoint"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("en")]
        public string Language {
            get {
                return ((string)(this["Language"]));
            }
            set {
                this["Language"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1024")]
        public int Parallel_MaxPackageLen {
            get {
                return ((int)(this["Parallel_MaxPackageLen"]));
            }
            set {
                this["Parallel_MaxPackageLen"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("50")]
        public int Parallel_PackageIdleTime {
            get {
                return ((int)(this["Parallel_PackageIdleTime"]));
            }
            set {
                this["Parallel_PackageIdleTime"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("16")]
        public int Parallel_PIA_AskNum {
            get {
                return ((int)(this["Parallel_PIA_AskNum"]));
            }
            set {
                this["Parallel_PIA_AskNum"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("28")]
        public int Parallel_PIB_AskNum {
            get {
                return ((int)(this["Parallel_PIB_AskNum"]));
            }
            set {
                this["Parallel_PIB_AskNum"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("32")]
        public int Parallel_PIC_AskNum {
            get {
                return ((int)(this["Parallel_PIC_AskNum"]));
            }
            set {
                this["Parallel_PIC_AskNum"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool Parallel_LogAutoSave {
            get {
                return ((bool)(this["Parallel_LogAutoSave"]));
            }
            set {
                this["Parallel_LogAutoSave"] = value;
            }
        }
    }
}
