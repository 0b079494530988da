/*
 * Builds an XML description of settings through a cursor, currentNode: Begin methods move it into
 * a newly appended child and End methods move it back to the parent. Every step first checks the
 * cursor's element name, so calls must nest in the order those checks allow, such as group, then
 * switches, then each switch and its label. The Render methods load a stylesheet embedded in the
 * assembly and pass it mode, search and layout parameters. Render also gives the stylesheet a
 * word-wrapping formatter as an extension object.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Xsl;

namespace Free.Misc {

public class SettingsXmlBuilder {
    private XmlDocument document;
    /// <summary>
    /// Cursor for every Begin, Add and End call; AssertCurrentElement checks its element name
    /// before each change.
    /// </summary>
    private XmlNode currentNode;
    /// <summary>
    /// When true, BeginSwitch files each switch under a setgroup element named after its group
    /// path.
    /// </summary>
    private bool groupSwitches = false;

    private string defaultGroup = "Uncategorized";


    public SettingsXmlBuilder() {
        document = new XmlDocument();
        // AppendChild returns the new root, so the cursor starts on settings, where only
        // BeginGroup is accepted.
        currentNode = document.AppendChild(document.CreateElement("settings"));
    }

    public XmlDocument Document {
        get {
            return document;
        }
    }

    [System.ComponentModel.DefaultValue("Uncategorized")]
    public string DefaultGroup {
        get {
            return defaultGroup;
        }
        set {
            // Null or empty falls back to the default name, so BeginSwitch always has a non-empty
            // group path.
            if (value == null || value.Length == 0)
                value = "Uncategorized";
            defaultGroup = value;
        }
    }

    public bool GroupSwitches {
        get {
            return groupSwitches;
        }
        set {
            groupSwitches = value;
        }
    }

    /// <summary>
    /// Runs a caller-supplied stylesheet over the document as it stands, loading it with the
    /// executing assembly's evidence.
    /// </summary>
    public void Transform(TextWriter output, XmlReader stylesheet, XsltArgumentList arguments) {
        XslTransform transform = new XslTransform();
        transform.Load(stylesheet, null, System.Reflection.Assembly.GetExecutingAssembly().Evidence);
        transform.Transform(Document, arguments, output, null);
    }

    public string RenderWithFilter(SettingsRenderMode mode, System.Uri filter, bool search, string manager) {
        StringWriter writer = new StringWriter();

        XsltArgumentList arguments = new XsltArgumentList();

        XslTransform transform = new XslTransform();
        // Uses a different embedded stylesheet from Render and passes no nl, maxwidth or formatter
        // object. A missing resource throws before any transform runs.
        using(Stream stream = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("ilSpy.settings_ascii.xslt")) {
            if(stream == null)
                throw new System.Exception("No stylesheet was found in the assembly manifest");

            transform.Load(new XmlTextReader(stream), null, System.Reflection.Assembly.GetExecutingAssembly().Evidence);
        }
        // Both this parameter and the next depend only on mode: SettingsRenderMode.ZZ gives "Yes" and
        // "ILSpy.exe", and any other mode gives "No" for both.
        arguments.AddParam("showIndicator", string.Empty, (mode == SettingsRenderMode.ZZ) ? "Yes" : "No");
        arguments.AddParam("ilSpyPath", string.Empty, (mode == SettingsRenderMode.ZZ) ? "ILSpy.exe" : "No");
        arguments.AddParam("search", string.Empty, search);

        // The filter parameter is left out when null; otherwise it is passed as an absolute URI
        // string.
        if(filter != null)
            arguments.AddParam("filter", string.Empty, filter.AbsoluteUri);
        arguments.AddParam("manager", string.Empty, manager);

        transform.Transform(Document, arguments, writer, null);

        writer.Close();
        return writer.ToString();
    }

    public string Render(SettingsRenderMode mode, bool search) {
        // A width of -1 selects the formatter's 80-column default.
        return Render(mode, search, -1);
    }

    public string Render(SettingsRenderMode mode, bool search, int maxWidth) {
        StringWriter writer = new StringWriter();

        XsltArgumentList arguments = new XsltArgumentList();

        XslTransform transform = new XslTransform();
        using(Stream stream = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("ilSpy.settings.xslt")) {
            if(stream == null)
                throw new System.Exception("No stylesheet was found in the assembly manifest");

            transform.Load(new XmlTextReader(stream), null, System.Reflection.Assembly.GetExecutingAssembly().Evidence);
        }
        arguments.AddParam("showIndicator", string.Empty, (mode == SettingsRenderMode.ZZ) ? "Yes" : "No");
        arguments.AddParam("ilSpyPath", string.Empty, (mode == SettingsRenderMode.ZZ) ? "ILSpy.exe" : "No");
        arguments.AddParam("search", string.Empty, search);
        arguments.AddParam("nl", string.Empty, System.Environment.NewLine);
        // Zero and every negative width reach the formatter as -1, which becomes 80 inside it.
        arguments.AddExtensionObject("urn:EmbeddedXMLFile-Private", new TextFormatter(maxWidth <= 0 ? -1 : maxWidth));

        if(maxWidth <= 0)
            maxWidth = -1;
        arguments.AddParam("maxwidth", string.Empty, maxWidth);

        transform.Transform(Document, arguments, writer, null);

        writer.Close();
        return writer.ToString();
    }

    /// <summary>
    /// Allowed at the root or inside another group, so groups can nest. The cursor moves into the
    /// new group and stays there until EndGroup.
    /// </summary>
    public void BeginGroup(string path) {
        AssertCurrentElement(new string[] { "group", "settings" });
        currentNode = currentNode.AppendChild(document.CreateElement("group"));
        currentNode.Attributes.Append(document.CreateAttribute("path")).Value = path;
    }

    public void EndGroup() {
        AssertCurrentElement(new string[] { "group" });
        currentNode = currentNode.ParentNode;
    }

    /// <summary>
    /// Adds a span holding the text but leaves the cursor where it is, so several lines can follow
    /// one another.
    /// </summary>
    public void AddLine(string text) {
        AssertCurrentElement(new string[] { "group", "label" });
        currentNode.AppendChild(document.CreateElement("span")).InnerText = text;
    }

    public void AddLines(params string[] lines) {
        foreach(string item in lines)
        AddLine(item);
    }

    public void AddOptionalGroup(string path, string text) {
        // Null or empty text adds no group at all.
        if(!string.IsNullOrEmpty(text)) {
            BeginGroup(path);
            AddLine(text);
            EndGroup();
        }
    }

    public void AddRootPairs(params string[] pairs) {
        AddGroupPairs("root", pairs);
    }

    public void AddDirContextPairs(params string[] pairs) {
        AddGroupPairs("dircontext", pairs);
    }

    public void AddGroupLines(string path, params string[] lines) {
        BeginGroup(path);
        AddLines(lines);
        EndGroup();
    }

    public void AddGroupPairs(string path, params string[] pairs) {
        BeginGroup(path);
        AddPairs(pairs);
        EndGroup();
    }

    /// <summary>
    /// Each name/value pair becomes its own group whose path is the name and which holds one span
    /// with the value, so ("a","1","b","2") gives two groups. An odd count throws before anything
    /// is added.
    /// </summary>
    public void AddPairs(params string[] pairs) {
        if(pairs.Length % 2 != 0)
        throw new System.Exception("You must pass an even number of arguments as name/Value pairs.");

        for(int i = 0; i < pairs.Length; i += 2) {
            BeginGroup(pairs[i]);
            AddLine(pairs[i + 1]);
            EndGroup();
        }
    }

    /// <summary>
    /// Works like AddLine with no text; the cursor stays on the parent.
    /// </summary>
    public void AddEmptySpan() {
        AssertCurrentElement(new string[] { "group", "label" });
        currentNode.AppendChild(document.CreateElement("span"));
    }

    /// <summary>
    /// Needs the cursor on a span and appends to that span's existing text.
    /// </summary>
    public void AppendText(string text) {
        AssertCurrentElement(new string[] { "span" });
        currentNode.InnerText += text;
    }

    public void EndSpan() {
        AssertCurrentElement(new string[] { "span" });
        currentNode = currentNode.ParentNode;
    }

    /// <summary>
    /// The value attribute is the enum member name in lower case. Because option and label are
    /// accepted parents, options can nest, and each one needs its own EndOption.
    /// </summary>
    public void BeginOption(SettingsDisplayStyle option) {
        AssertCurrentElement(new string[] { "group", "display-style-choice", "option", "label" });
        currentNode = currentNode.AppendChild(document.CreateElement("option"));
        currentNode.Attributes.Append(document.CreateAttribute("value")).Value = option.ToString().ToLower();
    }

    public void AddOptionLabel(string text) {
        AssertCurrentElement(new string[] { "option" });
        currentNode.AppendChild(document.CreateElement("label")).InnerText = text;
    }

    public void EndOption() {
        AssertCurrentElement(new string[] { "option" });
        currentNode = currentNode.ParentNode;
    }

    /// <summary>
    /// A switches element may open only directly inside a group.
    /// </summary>
    public void BeginSwitches() {
        AssertCurrentElement(new string[] { "group" });
        currentNode = currentNode.AppendChild(document.CreateElement("switches"));
    }

    public void EndSwitches() {
        AssertCurrentElement(new string[] { "switches" });
        currentNode = currentNode.ParentNode;
    }

    public void BeginSwitch(SettingsSwitch option) {
        AssertCurrentElement(new string[] { "switches", "setgroup" });

        // Reuses a setgroup child with the same path, found by an XPath query relative to the
        // cursor, or else appends one. The cursor stays inside it until EndSwitch.
        if(groupSwitches) {
            string setgroup = option.GroupPath ?? defaultGroup;
            XmlNode xmlNode = currentNode.SelectSingleNode("setgroup[@path='" + setgroup + "']");
            if(xmlNode == null) {
                currentNode = currentNode.AppendChild(document.CreateElement("setgroup"));
                currentNode.Attributes.Append(document.CreateAttribute("path")).Value = setgroup;
            } else
                currentNode = xmlNode;
        }

        currentNode = currentNode.AppendChild(document.CreateElement("settingswitch"));
        currentNode.Attributes.Append(document.CreateAttribute("value")).Value = SwitchValueKindNames.ValueName(option.Kind);

        // The matches element gets one path per character of ShortNames, marked "false", and one path per
        // string of LongNames, marked "true". The cursor then returns to settingswitch.
        currentNode = currentNode.AppendChild(document.CreateElement("matches"));
        foreach(char item in option.ShortNames) {
            currentNode = currentNode.AppendChild(document.CreateElement("path"));
            currentNode.Attributes.Append(document.CreateAttribute("chr")).Value = item.ToString();
            currentNode.Attributes.Append(document.CreateAttribute("value")).Value = "false";
            currentNode = currentNode.ParentNode;
        }
        foreach(string item2 in option.LongNames) {
            currentNode = currentNode.AppendChild(document.CreateElement("path"));
            currentNode.Attributes.Append(document.CreateAttribute("chr")).Value = item2;
            currentNode.Attributes.Append(document.CreateAttribute("value")).Value = "true";
            currentNode = currentNode.ParentNode;
        }
        currentNode = currentNode.ParentNode;

        // Value types and types in the System namespace are written by short name, so
        // System.String gives String; other types use their full name.
        if(option.DataType != null) {
            if(typeof(ValueType).IsAssignableFrom(option.DataType) || option.DataType.Namespace == typeof(ValueType).Namespace)
            currentNode.AppendChild(document.CreateElement("datatype")).InnerText = option.DataType.Name;
            else
                currentNode.AppendChild(document.CreateElement("datatype")).InnerText = option.DataType.ToString();
        }

        // A null default writes no default-value element.
        if(option.DefaultValue != null)
        currentNode.AppendChild(document.CreateElement("default-value")).InnerText = option.DefaultValue.ToString();

        string text = option.Description;

        // With no description, and Kind neither WZ nor ZZ, the text is derived from DataType: System.Int32
        // becomes "int32". DataType must then be non-null.
        if(text == "" || text == null) {
            if(option.Kind != SwitchValueKind.WZ) {
                if(option.Kind != SwitchValueKind.ZZ)
                text = option.DataType.ToString().ToLower().Replace("system.", "");
            }

        }

        // For SwitchValueKind.FZ a non-empty text is wrapped, so "x" becomes "Unxable".
        if(text != "" && option.Kind == SwitchValueKind.FZ) {
            text = "Un" + text + "able";
        }

        // Written for every switch after datatype and default-value, so the children keep that
        // order.
        currentNode.AppendChild(document.CreateElement("description")).InnerText = text;


        // BeginSwitch ends with the cursor on this label, which the caller fills and closes with
        // EndSwitch.
        currentNode = currentNode.AppendChild(document.CreateElement("label"));
    }

    /// <summary>
    /// Climbs from label to settingswitch and then to its parent, and climbs once more when that
    /// parent is a setgroup. A switch opened from the switches element therefore returns the cursor
    /// to it.
    /// </summary>
    public void EndSwitch() {
        AssertCurrentElement(new string[] { "label" });
        currentNode = currentNode.ParentNode;

        currentNode = currentNode.ParentNode;
        if(currentNode.Name == "setgroup") {
            currentNode = currentNode.ParentNode;
        }
    }


    /// <summary>
    /// Wraps every switch of the group in one switches element, so the cursor must be on a group.
    /// </summary>
    public void AddSwitches(SettingsSwitchGroup options) {
        BeginSwitches();
        foreach(SettingsSwitch switch2 in options.Switches()) {
            AddSwitch(switch2);
        }

        EndSwitches();
    }

    public void AddSwitches(SettingsSwitch[] options) {
        BeginSwitches();
        foreach(SettingsSwitch switch2 in options) {
            AddSwitch(switch2);
        }

        EndSwitches();
    }

    /// <summary>
    /// Opens and closes a switch in one call.
    /// </summary>
    public void AddSwitch(SettingsSwitch option) {
        BeginSwitch(option);
        // The switch's label text is Label.
        currentNode.InnerText = option.Label;
        EndSwitch();
    }

    public void BeginTextBox() {
        AssertCurrentElement(new string[] { "group" });
        currentNode = currentNode.AppendChild(document.CreateElement("textbox"));
    }

    public void EndTextBox() {
        AssertCurrentElement(new string[] { "textbox" });
        currentNode = currentNode.ParentNode;
    }

    /// <summary>
    /// The text becomes the content of the textsetting's label element.
    /// </summary>
    public void AddTextSetting(string path, string text, System.Type dataType, bool isNull) {
        BeginTextSetting(path, dataType, isNull);

        currentNode.InnerText = text;

        EndTextSetting();
    }

    /// <summary>
    /// dataType must be non-null and is named the same way as a switch's datatype. isnull is stored
    /// as True or False, and the cursor ends on the new label.
    /// </summary>
    public void BeginTextSetting(string path, System.Type dataType, bool isNull) {
        AssertCurrentElement(new string[] { "textbox" });
        currentNode = currentNode.AppendChild(document.CreateElement("textsetting"));

        if(typeof(ValueType).IsAssignableFrom(dataType) || dataType.Namespace == typeof(ValueType).Namespace)
        currentNode.Attributes.Append(document.CreateAttribute("value")).Value = dataType.Name;
        else
            currentNode.Attributes.Append(document.CreateAttribute("value")).Value = dataType.ToString();

        currentNode.Attributes.Append(document.CreateAttribute("path")).Value = path;
        currentNode.Attributes.Append(document.CreateAttribute("isnull")).Value = isNull.ToString();

        currentNode = currentNode.AppendChild(document.CreateElement("label"));
    }

    /// <summary>
    /// Reuses EndSwitch, which climbs from label past textsetting to textbox and stops there
    /// because textbox is not a setgroup.
    /// </summary>
    public void EndTextSetting() {
        EndSwitch();
    }






    /// <summary>
    /// Returns when the cursor's element name matches any listed name; otherwise throws with the
    /// expected names joined by commas.
    /// </summary>
    private void AssertCurrentElement(params string[] names) {
        string[] array = names;
        foreach(string text in array) {
            if(currentNode.Name == text)
            return;
        }

        throw new System.InvalidOperationException("The XML hierarchy for the settings definition isn't valid.  Expected the current element to be one of: " + string.Join(", ", names));
    }

    /// <summary>
    /// Given to the stylesheet in Render as an extension object, so the XSLT can call its public
    /// methods.
    /// </summary>
    private class TextFormatter {
        private int width;

        private readonly char[] separators = new char[] { ' ' };


        /// <summary>
        /// -1 selects the default of 80 columns, and any other value is kept as given.
        /// </summary>
        public TextFormatter(int maxWidth) {
            width = maxWidth;
            if(width == -1)
            width = 80;
        }

        public string Spaces(int count) {
            return new string(' ', count);
        }

        /// <summary>
        /// Wraps text to width columns. The first output row gets indent spaces and every later
        /// row, including rows from later input lines, gets indent plus hangingIndent. One column
        /// is always left free, so width 20, indent 2 and hangingIndent 4 allow 17 characters on
        /// the first row and 13 on later rows.
        /// </summary>
        public string FormatText(string text, int indent, int hangingIndent) {
            System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
            bool first = true;
            int firstWidth = width - indent - 1;
            int hangingWidth = width - indent - hangingIndent - 1;
            string hangingPrefix = new string(' ', indent + hangingIndent);
            string firstPrefix = new string(' ', indent);
            // CRLF and lone CR are turned into LF so that the split sees every kind of line end.
            text = text.Replace("\r\n", "\n");
            text = text.Replace("\r", "\n");
            string[] lines = text.Split('\n');
            foreach(string line in lines) {
                if(!first)
                stringBuilder.Append(System.Environment.NewLine);
                if(width == -1) {
                    stringBuilder.Append(first ? firstPrefix : hangingPrefix);
                    stringBuilder.Append(line);
                    stringBuilder.Append(System.Environment.NewLine);
                    first = false;
                    continue;
                }

                int i;
                for(i = 0; i < line.Length; ) {
                    int lineWidth = first ? firstWidth : hangingWidth;
                    string prefix = first ? firstPrefix : hangingPrefix;
                    int length = System.Math.Min(line.Length - i, lineWidth);
                    // The rest fits, so it is written without a newline; the next input line or
                    // the closing newline ends it.
                    if(length < lineWidth) {
                        stringBuilder.Append(prefix);
                        stringBuilder.Append(line.Substring(i));
                        first = false;
                        break;
                    }

                    // Searches backward from the window's last character for a space within the
                    // window. When one is found, the row breaks before it and the space is
                    // dropped. When none is found, or the space is at index 0, the row is cut at
                    // exactly lineWidth characters.
                    int breakAt = line.LastIndexOfAny(separators, i + length - 1, length);
                    if(breakAt > 0) {
                        stringBuilder.Append(prefix);
                        stringBuilder.Append(line.Substring(i, breakAt - i));
                        stringBuilder.Append(System.Environment.NewLine);
                        i = breakAt;
                        if(line[i] == ' ') {
                            i++;
                        }
                    } else {
                        stringBuilder.Append(prefix);
                        stringBuilder.Append(line.Substring(i, lineWidth));
                        stringBuilder.Append(System.Environment.NewLine);
                        i += lineWidth;
                    }

                    first = false;
                }
            }

            // Every result ends with one newline, empty text included.
            stringBuilder.Append(System.Environment.NewLine);
            return stringBuilder.ToString();
        }
    }
}

}
