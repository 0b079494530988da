#pragma warning disable 1591

namespace Com.ValmeRix.Timing.Device.Si533x.FrequencyPlan.Legacy.MCUInterface {
    
    using System.Xml.Serialization;

    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
    public partial class chipConfig {
        
        private chipConfigGroup[] groupField;
        
        [System.Xml.Serialization.XmlElementAttribute("group")]
        public chipConfigGroup[] group {
            get {
                return this.groupField;
            }
            set {
                this.groupField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public partial class chipConfigGroup {
        
        private chipConfigGroupSetting[] regMapField;
        
        private string chipField;
        
        [System.Xml.Serialization.XmlArrayItemAttribute("setting", IsNullable=false)]
        public chipConfigGroupSetting[] regMap {
            get {
                return this.regMapField;
            }
            set {
                this.regMapField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string chip {
            get {
                return this.chipField;
            }
            set {
                this.chipField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public partial class chipConfigGroupSetting {
        
        private register[] registerField;
        
        private optionInformation optionInformationField;
        
        private string nameField;
        
        private string longNameField;
        
        private uint numberOfBitsField;
        
        private bool hiddenField;
        
        private bool readOnlyField;
        
        private bool selfClearingField;
        
        [System.Xml.Serialization.XmlElementAttribute("register")]
        public register[] register {
            get {
                return this.registerField;
            }
            set {
                this.registerField = value;
            }
        }
        
        public optionInformation optionInformation {
            get {
                return this.optionInformationField;
            }
            set {
                this.optionInformationField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string longName {
            get {
                return this.longNameField;
            }
            set {
                this.longNameField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint numberOfBits {
            get {
                return this.numberOfBitsField;
            }
            set {
                this.numberOfBitsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool hidden {
            get {
                return this.hiddenField;
            }
            set {
                this.hiddenField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool readOnly {
            get {
                return this.readOnlyField;
            }
            set {
                this.readOnlyField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool selfClearing {
            get {
                return this.selfClearingField;
            }
            set {
                this.selfClearingField = value;
            }
        }
    }
}

#pragma warning restore 1591
