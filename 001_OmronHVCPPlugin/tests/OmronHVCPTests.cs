/*
 * Drives the first plug-in's settings dialog, script commands and launch buttons, and checks the
 * script variables and STORAGE values they leave behind. The tests steer each detection by
 * rewriting or deleting view.json in the temporary folder between commands. The Omron_HVC_P
 * settings fields are static and shared by every plug-in instance, so each test checks them right
 * after the call that set them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using OmronHVCP_Plugin;
using Xunit;

public partial class OmronHVCPTests
{
    /// <summary>The end of every script variable's name in this part.</summary>
    const string Suffix = "";

    /// <summary>
    /// Looks up controls by the Name set in InitializeComponent. PerformClick runs the named
    /// button's Click handler, so passing "btnOK" stores the values and any other button stores
    /// nothing.
    /// </summary>
    static void Fill(ConfigForm dialog, string button)
    {
        // COM9 is typed rather than chosen, so unless the machine reports a COM9 the stored port
        // position becomes -1.
        dialog.Controls["cmbComPort"].Text = "COM9";
        ((ComboBox)dialog.Controls["cmbBaudRate"]).SelectedItem = "115200";
        dialog.Controls["txtPythonPath"].Text = @"D:\Python";
        dialog.Controls["txtAlbumPath"].Text = @"D:\Album";
        ((Button)dialog.Controls[button]).PerformClick();
    }

    [Fact]
    public void SetConfigurationKeepsStoredSettingsAndFillsDefaults()
    {
        // Only three keys are given. ComPort and baud must stay as stored, while PythonPath and
        // comp must come back with their defaults.
        Omron_HVC_P plugin = Open("ComPort=COM7", "BaudRate=921600", "baud=5");
        var storage = plugin.GetConfiguration().STORAGE;
        Assert.Equal("COM7", storage["ComPort"]);
        Assert.Equal("5", storage["baud"]);
        Assert.Equal(@"C:\Python27", storage["PythonPath"]);
        Assert.Equal("0", storage["comp"]);
        Assert.Equal("COM7", Omron_HVC_P.comport);
        Assert.Equal("921600", Omron_HVC_P.baudrate);
        // The first plug-in offers four commands, the last of them Omron_Detect_FRA.
        Assert.Equal(new object[] { "Omron_Detect_All", "Omron_Detect_Options, [options]", "Omron_Detect_FRASX", "Omron_Detect_FRA" }, plugin.GetSupportedControlCommands());
        Assert.Contains("COM port", ((EZ_Builder.UCForms.UC.UCHelpHover)plugin.Controls["ucHelpHover1"]).SetHelpText);
        Assert.Contains("r - Face Recognition", plugin.Controls["txtOption"].Text);
    }

    [Fact]
    public void ConfigureOkWritesTheDialogIntoConfigAndFields()
    {
        // The dialog must open showing the stored port and rate before Fill overwrites them.
        Omron_HVC_P plugin = Open("ComPort=COM3", "BaudRate=9600", @"PythonPath=C:\Python27");
        Configure(plugin, dialog =>
        {
            Assert.Equal("COM3", dialog.Controls["cmbComPort"].Text);
            Assert.Equal("9600", dialog.Controls["cmbBaudRate"].Text);
            Fill(dialog, "btnOK");
        });
        var storage = plugin.GetConfiguration().STORAGE;
        // comp is -1 because COM9 is typed rather than listed, and baud is 2 because 115200 is the
        // third rate in the list.
        Assert.Equal(new object[] { "COM9", "-1", "115200", "2", @"D:\Python", @"D:\Album" },
            new[] { "ComPort", "comp", "BaudRate", "baud", "PythonPath", "AlbumPath" }.Select(k => storage[k]));
        Assert.Equal(new[] { "COM9", "-1", "115200", "2", @"D:\Python", @"D:\Album" },
            new[] { Omron_HVC_P.comport, Omron_HVC_P.Comp, Omron_HVC_P.baudrate, Omron_HVC_P.baud, Omron_HVC_P.pythonpath, Omron_HVC_P.albumpath });
    }

    [Fact]
    public void NoFaceSeenZeroesEveryFaceValue()
    {
        Omron_HVC_P plugin = OpenOnView(View);
        plugin.SendCommand("Omron_Detect_All");
        // Emptying every array after a successful detection checks that the old values are cleared
        // rather than kept.
        File.WriteAllText(Path.Combine(temp, "view.json"), @"{""body"": [], ""hand"": [], ""face"": []}");
        plugin.SendCommand("Omron_Detect_FRASX");
        Assert.Equal("0", Variable("$Omron_face_Count"));
        Assert.Equal("0", Variable("$Omron_age"));
        Assert.Equal("", Variable("$Omron_Recognized_Name"));
        // The body array is empty too, so the body coordinates also drop to 0.
        Assert.Equal("0", Variable("$Omron_body_CoordX"));
        Assert.Equal("", Variable("$Omron_Camera_Error"));
    }

    [Fact]
    public void RecognisedNameIsReadFromTheAlbumOnlyForIdsUnder500()
    {
        // The album folder for user 12 is named "012". The name is the second line of Userinfo.dat
        // and is expected without its space and NUL padding.
        Directory.CreateDirectory(Path.Combine(temp, "album", "012"));
        File.WriteAllText(Path.Combine(temp, "album", "012", "Userinfo.dat"), "12\0\0\nBob Smith\0\0\nnot the name\n");
        Omron_HVC_P plugin = OpenOnView(View, "AlbumPath=" + Path.Combine(temp, "album"));
        plugin.SendCommand("Omron_Detect_FRA");
        Assert.Equal("12", Variable("$Omron_user_id"));
        Assert.Equal("BobSmith", Variable("$Omron_Recognized_Name"));

        // With id 512 the album is not consulted, so the name from the previous detection stays.
        File.WriteAllText(Path.Combine(temp, "view.json"), @"{""face"": [" + Face.Replace("USER", "512") + "]}");
        plugin.SendCommand("Omron_Detect_Options", "r");
        Assert.Equal("512", Variable("$Omron_user_id"));
        Assert.Equal("BobSmith", Variable("$Omron_Recognized_Name"));
        // An id with no album folder yields an empty name.
        Assert.Equal("", plugin.stringGetRecognizedUserData(13, ""));
    }

    [Fact]
    public void FailedReadSetsErrorLogsAndResetsEveryVariable()
    {
        Omron_HVC_P plugin = OpenOnView(View);
        plugin.SendCommand("Omron_Detect_All");
        Assert.Equal("1", Variable("$Omron_body_Count"));
        // Deleting the result file makes the next read fail.
        File.Delete(Path.Combine(temp, "view.json"));
        string log = Logged(() => plugin.SendCommand("Omron_Detect_All"));
        Assert.Contains("error communicating with the Omron Sensor", log);
        Assert.Equal("Error", Variable("$Omron_Camera_Error"));
        Assert.Equal("0", Variable("$Omron_body_Count"));
        Assert.Equal("0", Variable("$Omron_face_CoordY"));
        // A failed read zeroes counts and coordinates but sets user_id to 500 rather than 0.
        Assert.Equal("500", Variable("$Omron_user_id"));

        // A Python folder that does not exist must also end in the logged error rather than an
        // exception.
        Omron_HVC_P unstarted = Open("ComPort=COM3", "BaudRate=921600", "PythonPath=" + Path.Combine(temp, "none"));
        Assert.Contains("error communicating with the Omron Sensor", Logged(() => unstarted.SendCommand("Omron_Detect_All")));
    }

    [Fact]
    public void LaunchButtonsLogTheirErrorWhereWindowsIsMissing()
    {
        Omron_HVC_P plugin = Open();
        string log = Logged(() =>
        {
            // The handlers are private, so reflection calls them with a null sender, as no button
            // is clicked.
            foreach (string button in new[] { "btnLaunchOmron_Click", "btnLaunchFolder_Click" })
                typeof(Omron_HVC_P).GetMethod(button, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(plugin, new object[] { null, EventArgs.Empty });
        });
        Assert.Contains("open the HVCDemoE.exe", log);
        Assert.Contains("error attemping to open the Plugin folder.", log);
    }
}
