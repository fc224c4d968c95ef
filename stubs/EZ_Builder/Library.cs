// Stand-in for the EZ-Builder plug-in library, which cannot be had here. It holds only the
// types and members that the two Omron HVC-P plug-ins call, in the namespaces they name.
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

namespace EZ_Builder
{
    public static class Constants
    {
        /// <summary>The folder that holds one sub-folder per plug-in, named by its GUID. Set by the host.</summary>
        public static string PLUGINS_FOLDER = "";
    }

    public static class Common
    {
        public static string CombinePath(params string[] paths)
        {
            return Path.Combine(paths);
        }
    }

    public static class EZBManager
    {
        public static void Log(string text)
        {
            Console.WriteLine(text);
        }
    }
}

namespace EZ_Builder.Scripting
{
    public static class VariableManager
    {
        /// <summary>Every script variable set so far, by name, for the host to list.</summary>
        public static readonly SortedDictionary<string, object> Variables = new SortedDictionary<string, object>(StringComparer.OrdinalIgnoreCase);

        public static void SetVariable(string name, object value)
        {
            lock (Variables)
                Variables[name] = value;
        }
    }
}

namespace EZ_Builder.Config.Sub
{
    public class StorageDictionary : Dictionary<string, object>
    {
        public void AddIfNotExist(string key, object value)
        {
            if (!ContainsKey(key))
                Add(key, value);
        }
    }

    /// <summary>A plug-in's saved settings.</summary>
    public class PluginV1
    {
        public string _pluginGUID = "";
        public StorageDictionary STORAGE = new StorageDictionary();
    }
}

namespace EZ_Builder.UCForms
{
    using EZ_Builder.Config.Sub;

    /// <summary>The window of a plug-in: the host creates it, hands it its settings and passes it script commands.</summary>
    public class FormPluginMaster : Form
    {
        protected PluginV1 _cf = new PluginV1();

        public virtual PluginV1 GetConfiguration()
        {
            return _cf;
        }

        public virtual void SetConfiguration(PluginV1 cf)
        {
            _cf = cf;
        }

        public virtual void SendCommand(string windowCommand, params string[] values)
        {
        }

        public virtual object[] GetSupportedControlCommands()
        {
            return new object[0];
        }
    }
}

namespace EZ_Builder.UCForms.UC
{
    /// <summary>A small "?" mark that shows its help text as a tooltip.</summary>
    public class UCHelpHover : UserControl
    {
        private readonly Label mark = new Label();
        private readonly ToolTip tip = new ToolTip();
        private string helpText = "";

        public UCHelpHover()
        {
            mark.Text = "?";
            mark.Dock = DockStyle.Fill;
            mark.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            tip.ShowAlways = true;
            Controls.Add(mark);
        }

        public string SetHelpText
        {
            get { return helpText; }
            set
            {
                helpText = value ?? "";
                tip.SetToolTip(mark, helpText);
            }
        }
    }
}
