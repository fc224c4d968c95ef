// Stand-in for the EZ-Builder host program, which cannot be had here. It loads one plug-in,
// hands it its saved settings, shows its window and passes it the commands typed on standard
// input, as EZ-Builder's scripts do.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using EZ_Builder.Config.Sub;
using EZ_Builder.Scripting;
using EZ_Builder.UCForms;

namespace EZ_Builder
{
    static class Program
    {
        static readonly object finishLock = new object();
        static FormPluginMaster plugin;
        static bool finished;

        /// <summary>
        /// EZ-Builder.exe PLUGIN.dll [KEY=VALUE ...]. As in EZ-Builder, the plug-in lives at
        /// PLUGINS_FOLDER\GUID\, so the DLL's folder names the GUID and its parent is PLUGINS_FOLDER.
        /// </summary>
        [STAThread]
        static int Main(string[] args)
        {
            if (args.Length < 1 || args.Skip(1).Any(a => !a.Contains("=")))
            {
                Console.Error.WriteLine("usage: EZ-Builder.exe PLUGIN.dll [KEY=VALUE ...]");
                return 2;
            }
            string dll = Path.GetFullPath(args[0]);
            string folder = Path.GetDirectoryName(dll);
            Constants.PLUGINS_FOLDER = Path.GetDirectoryName(folder);
            PluginV1 cf = new PluginV1();
            cf._pluginGUID = Path.GetFileName(folder);
            foreach (string setting in args.Skip(1))
            {
                int equals = setting.IndexOf('=');
                cf.STORAGE[setting.Substring(0, equals)] = setting.Substring(equals + 1);
            }

            Type type = Assembly.LoadFrom(dll).GetTypes().First(t => typeof(FormPluginMaster).IsAssignableFrom(t) && !t.IsAbstract);
            plugin = (FormPluginMaster)Activator.CreateInstance(type);
            plugin.SetConfiguration(cf);
            Console.WriteLine("Supported commands:");
            foreach (object command in plugin.GetSupportedControlCommands())
                Console.WriteLine("  " + command);

            Thread reader = new Thread(ReadCommands);
            reader.IsBackground = true;
            reader.Start();
            Application.Run(plugin);
            Finish();
            return 0;
        }

        /// <summary>Each line is COMMAND [VALUE ...]; the command runs on a thread of its own, then every variable is listed.</summary>
        static void ReadCommands()
        {
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                if (words.Length == 0)
                    continue;
                Thread command = new Thread(() =>
                {
                    try
                    {
                        plugin.SendCommand(words[0], words.Skip(1).ToArray());
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine("Error in " + words[0] + ": " + ex.Message);
                    }
                });
                command.Start();
                command.Join();
                lock (VariableManager.Variables)
                    foreach (var variable in VariableManager.Variables)
                        Console.WriteLine(variable.Key + " = " + variable.Value);
            }
            Finish();
        }

        /// <summary>Prints the settings that the plug-in hands back for saving, then exits.</summary>
        static void Finish()
        {
            lock (finishLock)
            {
                if (finished)
                    return;
                finished = true;
                foreach (var setting in plugin.GetConfiguration().STORAGE)
                    Console.WriteLine(setting.Key + "=" + setting.Value);
                Console.Out.Flush();
                Environment.Exit(0);
            }
        }
    }
}
