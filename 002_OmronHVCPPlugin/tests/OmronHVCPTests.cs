/*
 * Runs the same checks against the second plug-in, which has no album path setting and offers
 * three commands. Its recognised names come from an album inside the plug-in's own folder. A
 * failed read is checked only for its error flag and log message. As in the first part, detections
 * are steered by rewriting or deleting view.json in the temporary folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using OmronHVCP_Plugin;
using Xunit;

public partial class OmronHVCPTests
{
    /// <summary>The end of every script variable's name in this part.</summary>
    const string Suffix = "_2";

    /// <summary>
    /// Sets the three inputs this dialog has, then clicks the named button; there is no album field
    /// to fill.
    /// </summary>
    static void Fill(ConfigForm dialog, string button)
    {
        dialog.Controls["cmbComPort"].Text = "COM9";
        ((ComboBox)dialog.Controls["cmbBaudRate"]).SelectedItem = "115200";
        dialog.Controls["txtPythonPath"].Text = @"D:\Python";
        ((Button)dialog.Controls[button]).PerformClick();
    }

    [Fact]
    public void SetConfigurationKeepsStoredSettingsAndFillsDefaults()
    {
        Omron_HVC_P plugin = Open("ComPort=COM7", "BaudRate=921600", "baud=5");
        var storage = plugin.GetConfiguration().STORAGE;
        Assert.Equal("COM7", storage["ComPort"]);
        Assert.Equal("5", storage["baud"]);
        Assert.Equal(@"C:\Python27", storage["PythonPath"]);
        Assert.Equal("0", storage["comp"]);
        Assert.Equal("COM7", Omron_HVC_P.comport);
        Assert.Equal("921600", Omron_HVC_P.baudrate);
        // There is no Omron_Detect_FRA here, so the list holds three commands.
        Assert.Equal(new object[] { "Omron_Detect_All", "Omron_Detect_Options, [options]", "Omron_Detect_FRASX" }, plugin.GetSupportedControlCommands());
        Assert.Contains("COM port", ((EZ_Builder.UCForms.UC.UCHelpHover)plugin.Controls["ucHelpHover1"]).SetHelpText);
        Assert.Contains("r - Face Recognition", plugin.Controls["txtOption"].Text);
    }

    [Fact]
    public void ConfigureOkWritesTheDialogIntoConfigAndFields()
    {
        Omron_HVC_P plugin = Open("ComPort=COM3", "BaudRate=9600", @"PythonPath=C:\Python27");
        Configure(plugin, dialog =>
        {
            Assert.Equal("COM3", dialog.Controls["cmbComPort"].Text);
            Assert.Equal("9600", dialog.Controls["cmbBaudRate"].Text);
            Fill(dialog, "btnOK");
        });
        var storage = plugin.GetConfiguration().STORAGE;
        // Five values are stored: comp is -1 for the typed COM9 and baud is 2 for 115200.
        Assert.Equal(new object[] { "COM9", "-1", "115200", "2", @"D:\Python" },
            new[] { "ComPort", "comp", "BaudRate", "baud", "PythonPath" }.Select(k => storage[k]));
        Assert.Equal(new[] { "COM9", "-1", "115200", "2", @"D:\Python" },
            new[] { Omron_HVC_P.comport, Omron_HVC_P.Comp, Omron_HVC_P.baudrate, Omron_HVC_P.baud, Omron_HVC_P.pythonpath });
    }

    [Fact]
    public void NoFaceSeenZeroesEveryFaceValue()
    {
        Omron_HVC_P plugin = OpenOnView(View);
        plugin.SendCommand("Omron_Detect_All");
        File.WriteAllText(Path.Combine(temp, "view.json"), @"{""body"": [], ""hand"": [], ""face"": []}");
        plugin.SendCommand("Omron_Detect_FRASX");
        Assert.Equal("0", Variable("$Omron_face_Count"));
        Assert.Equal("0", Variable("$Omron_age"));
        // Unlike the first part, this test also expects user_id to fall to 0 when no face is seen.
        Assert.Equal("0", Variable("$Omron_user_id"));
        Assert.Equal("", Variable("$Omron_Recognized_Name"));
        Assert.Equal("0", Variable("$Omron_body_CoordX"));
        Assert.Equal("", Variable("$Omron_Camera_Error"));
    }

    [Fact]
    public void RecognisedNameIsReadFromThePluginsAlbumOnlyForIdsUnder500()
    {
        // The album sits below the plug-in folder, with one sub-folder per user id padded to three
        // digits, so user 12 uses "012".
        string album = Path.Combine(PluginFolder, "EvaluationSoftware_rev.2.4.1", "HVC-P", "0", "RegistData", "012");
        Directory.CreateDirectory(album);
        File.WriteAllText(Path.Combine(album, "Userinfo.dat"), "12\0\0\nBob Smith\0\0\nnot the name\n");
        // No AlbumPath setting is passed, so the plug-in must find this folder by itself.
        Omron_HVC_P plugin = OpenOnView(View);
        plugin.SendCommand("Omron_Detect_All");
        Assert.Equal("12", Variable("$Omron_user_id"));
        Assert.Equal("BobSmith", Variable("$Omron_Recognized_Name"));

        File.WriteAllText(Path.Combine(temp, "view.json"), @"{""face"": [" + Face.Replace("USER", "512") + "]}");
        plugin.SendCommand("Omron_Detect_Options", "r");
        Assert.Equal("512", Variable("$Omron_user_id"));
        Assert.Equal("BobSmith", Variable("$Omron_Recognized_Name"));
        // The lookup takes the RegistData folder as its second argument. User 13 has no folder
        // there, so the name is empty.
        Assert.Equal("", plugin.stringGetRecognizedUserData(13, Path.GetDirectoryName(album)));
    }

    [Fact]
    public void FailedReadSetsErrorAndLogs()
    {
        Omron_HVC_P plugin = OpenOnView(View);
        plugin.SendCommand("Omron_Detect_All");
        // The successful read leaves the error variable empty, so the later "Error" can only come
        // from the failed read.
        Assert.Equal("", Variable("$Omron_Camera_Error"));
        File.Delete(Path.Combine(temp, "view.json"));
        string log = Logged(() => plugin.SendCommand("Omron_Detect_All"));
        Assert.Contains("error communicating with the Omron Sensor", log);
        Assert.Equal("Error", Variable("$Omron_Camera_Error"));

        // A Python folder that does not exist must also end in the logged error rather than an
        // exception.
        Omron_HVC_P unstarted = Open("ComPort=COM3", "BaudRate=921600", "PythonPath=" + Path.Combine(temp, "none"));
        Assert.Contains("error communicating with the Omron Sensor", Logged(() => unstarted.SendCommand("Omron_Detect_All")));
    }
}
