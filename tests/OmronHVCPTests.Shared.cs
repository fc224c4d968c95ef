/*
 * Tests drive the plug-in as its host would. Open points the plug-ins folder at the test output
 * folder, fills a configuration's storage from "key=value" strings and applies it to a new
 * plug-in. OpenOnView writes a JSON camera view into a temporary folder and passes that file as
 * the serial port, with a Python path taken from a stubs folder found above the output folder.
 * Results are read back from the script variable table. Configure catches the settings dialog with
 * a UI timer and hands it to a callback.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using EZ_Builder;
using EZ_Builder.Config.Sub;
using EZ_Builder.Scripting;
using OmronHVCP_Plugin;
using Xunit;

/// <summary>
/// The helpers and tests that both parts share, each built against its own part.
/// Drives the plug-in as EZ-Builder does: PLUGINS_FOLDER\GUID is this test's output folder,
/// which holds the plug-in's DLL and Script\hvcp.py. Needs MONO_IOMAP=all and a display.
/// </summary>
public partial class OmronHVCPTests
{
    /// <summary>
    /// The last segment of this folder serves as the plug-in GUID and its parent as the plug-ins
    /// folder.
    /// </summary>
    static readonly string PluginFolder = Path.GetDirectoryName(new Uri(typeof(Omron_HVC_P).Assembly.CodeBase).LocalPath);
    /// <summary>
    /// Declared after PluginFolder, so that field is already set when this static initializer runs.
    /// </summary>
    static readonly string Stubs = FindStubs(PluginFolder);
    /// <summary>
    /// xUnit creates a new instance for each test, so each test gets its own folder for view files.
    /// </summary>
    readonly string temp = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;

    static string FindStubs(string folder)
    {
        // Climbs one directory per pass until it finds stubs\python.exe.
        while (!File.Exists(Path.Combine(folder, "stubs", "python.exe")))
            folder = Path.GetDirectoryName(folder);
        return Path.Combine(folder, "stubs");
    }

    static Omron_HVC_P Open(params string[] settings)
    {
        // Together with _pluginGUID this makes PLUGINS_FOLDER\GUID resolve to the output folder
        // itself.
        Constants.PLUGINS_FOLDER = Path.GetDirectoryName(PluginFolder);
        PluginV1 cf = new PluginV1();
        cf._pluginGUID = Path.GetFileName(PluginFolder);
        foreach (string setting in settings)
            cf.STORAGE[setting.Split('=')[0]] = setting.Substring(setting.IndexOf('=') + 1);
        Omron_HVC_P plugin = new Omron_HVC_P();
        plugin.SetConfiguration(cf);
        return plugin;
    }

    /// <summary>The plug-in set up to read the camera view given as JSON.</summary>
    Omron_HVC_P OpenOnView(string view, params string[] settings)
    {
        string port = Path.Combine(temp, "view.json");
        File.WriteAllText(port, view);
        // Extra settings come after the defaults and overwrite the same keys. For example,
        // "PythonPath=" + temp replaces the stubs path.
        return Open(new[] { "ComPort=" + port, "BaudRate=921600", "PythonPath=" + Stubs }.Concat(settings).ToArray());
    }

    /// <summary>A script variable by its name in part 001; this part's names end in Suffix.</summary>
    static object Variable(string name)
    {
        // Returns the stored value as text, so tests compare against strings even for numbers.
        return VariableManager.Variables[name + Suffix].ToString();
    }

    static string Logged(Action action)
    {
        TextWriter console = Console.Out;
        StringWriter log = new StringWriter();
        Console.SetOut(log);
        try { action(); }
        finally { Console.SetOut(console); }
        return log.ToString();
    }

    /// <summary>
    /// USER is a placeholder that View replaces before use.
    /// </summary>
    const string Face = @"{""coord_x"": 40, ""coord_y"": 50, ""detect_size"": 60, ""reliability"": 700,
        ""face_orientation"": {""left_and_right_direction"": 3, ""vertical_angle"": 4, ""face_inclination_angle"": 5, ""reliability"": 600},
        ""age_estimation"": {""age"": 29, ""reliability"": 500}, ""gender_estimation"": {""gender"": ""female"", ""reliability"": 800},
        ""gaze_estimation"": {""left_and_right_angle"": 7, ""up_and_down_angle"": 8}, ""eyes_estimation"": {""eyes_head_left"": 9, ""eyes_head_right"": 10},
        ""facial_expression"": {""expression"": ""surprise"", ""top_score"": 11, ""neg_pos_degree"": 12}, ""face_recognition"": {""user_id"": USER, ""score"": 13}}";
    /// <summary>
    /// Holds one body, an empty hand list and one face with USER set to 12.
    /// </summary>
    static readonly string View = @"{""body"": [{""coord_x"": 1, ""coord_y"": 2, ""detect_size"": 3, ""reliability"": 4}], ""hand"": [], ""face"": [" + Face.Replace("USER", "12") + "]}";

    /// <summary>Opens ConfigForm through the Configure button and lets <paramref name="answer"/> fill and close it.</summary>
    static void Configure(Omron_HVC_P plugin, Action<ConfigForm> answer)
    {
        bool answered = false;
        // A WinForms timer ticks only while a message loop runs on this thread. This lets it find
        // a dialog opened from inside the click handler.
        using (Timer timer = new Timer { Interval = 50 })
        {
            timer.Tick += (sender, e) =>
            {
                ConfigForm dialog = Application.OpenForms.OfType<ConfigForm>().FirstOrDefault(f => f.Visible);
                if (dialog == null)
                    return;
                // Stopped before answering, so a later tick cannot answer the same dialog again.
                timer.Stop();
                answered = true;
                answer(dialog);
            };
            timer.Start();
            // The handler is non-public, so it is invoked through reflection with a null sender.
            typeof(Omron_HVC_P).GetMethod("btnConfig_Click", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(plugin, new object[] { null, EventArgs.Empty });
        }
        // Fails when no visible ConfigForm appeared before the handler returned.
        Assert.True(answered, "the settings dialog did not open");
    }

    [Fact]
    public void ConfigureCancelChangesNothing()
    {
        Omron_HVC_P plugin = Open("ComPort=COM3", "BaudRate=9600");
        // A copy is taken so that the later comparison is not against the same dictionary.
        var before = new Dictionary<string, object>(plugin.GetConfiguration().STORAGE);
        Configure(plugin, dialog => Fill(dialog, "btnCancel"));
        Assert.Equal(before, plugin.GetConfiguration().STORAGE);
        Assert.Equal("COM3", Omron_HVC_P.comport);
        Assert.Equal("9600", Omron_HVC_P.baudrate);
        // No PythonPath was given, so the expected value is the one asserted here.
        Assert.Equal(@"C:\Python27", Omron_HVC_P.pythonpath);
    }

    [Fact]
    public void DetectionPublishesRequestedValuesAndZeroesTheRest()
    {
        OpenOnView(View).SendCommand("Omron_Detect_Options", "bfas");
        // The counts follow the list lengths in View: one body, no hands and one face.
        Assert.Equal("1", Variable("$Omron_body_Count"));
        Assert.Equal("0", Variable("$Omron_Hands_Count"));
        Assert.Equal("1", Variable("$Omron_face_Count"));
        Assert.Equal("2", Variable("$Omron_body_CoordY"));
        Assert.Equal("50", Variable("$Omron_face_CoordY"));
        Assert.Equal("29", Variable("$Omron_age"));
        Assert.Equal("female", Variable("$Omron_gender"));
        Assert.Equal("", Variable("$Omron_expression"));
        Assert.Equal("0", Variable("$Omron_gaze_UpDown"));
        Assert.Equal("500", Variable("$Omron_user_id"));
        Assert.Equal("", Variable("$Omron_Camera_Error"));

        // A helper that writes more to standard error than a pipe holds is still read to its end.
        string python = Path.Combine(temp, "python.exe");
        // "warning\n" written 20000 times is 160,000 bytes on standard error. After that, the
        // script runs python3 with the original arguments.
        File.WriteAllText(python, "#!/bin/sh\npython3 -c 'import sys; sys.stderr.write(\"warning\\n\" * 20000)'\nexec python3 \"$@\"\n");
        Process.Start("chmod", "+x " + python).WaitForExit();
        Omron_HVC_P warned = OpenOnView(View, "PythonPath=" + temp);
        // A background thread lets Join's 30-second limit catch a hang without the thread keeping
        // the process alive.
        System.Threading.Thread detection = new System.Threading.Thread(() => warned.SendCommand("Omron_Detect_Options", "bfas")) { IsBackground = true };
        detection.Start();
        Assert.True(detection.Join(30000), "the detection hangs");
        Assert.Equal("", Variable("$Omron_Camera_Error"));
    }

    [Fact]
    public void ParseJSONReplyNestsObjectsAndLists()
    {
        Dictionary<string, object> reply = new Omron_HVC_P().parseJSONReply(@"{""a"":{""b"":""x\u0041"",""c"":{""d"":7}},""list"":[""p"",2],""n"":5}");
        Dictionary<string, object> a = (Dictionary<string, object>)reply["a"];
        Assert.Equal("xA", a["b"]);
        Assert.Equal("7", ((Dictionary<string, object>)a["c"])["d"]);
        Assert.Equal(new object[] { "p", "2" }, (List<object>)reply["list"]);
        Assert.Equal("5", reply["n"]);
    }
}
