/*
 * Runs a Python helper script against a serial-connected sensor and turns its printed results into
 * script variables. Stored settings arrive through SetConfiguration, which fills static fields for
 * the Python folder, album folder, port and baud rate, and builds the helper script path; run_cmd
 * depends on these values. Script commands reach SendCommand, which maps each command name to a
 * string of option letters and calls run_cmd. run_cmd launches python.exe, reshapes the helper's
 * output into JSON text, and parses it with the hand-written ParseJSON scanner. It then writes
 * counts and per-feature readings into variables, zeroing any feature that was not requested or
 * not detected. For a recognized user, stringGetRecognizedUserData reads a name from an album
 * file, and three buttons open a settings dialog, an external program and the plugin folder.
 */
using EZ_Builder;
using EZ_Builder.Config.Sub;
using EZ_Builder.Scripting;
using EZ_Builder.UCForms;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Diagnostics;

namespace OmronHVCP_Plugin
{
    /// <summary>
    /// The plugin form itself. It overrides the base class's configuration and command members, and
    /// these are the only ways settings and script commands reach run_cmd.
    /// </summary>
    public class Omron_HVC_P : FormPluginMaster
    {
        private Button btnConfig;
        private EZ_Builder.UCForms.UC.UCHelpHover ucHelpHover1;
        private EZ_Builder.UCForms.UC.UCHelpHover ucHelpHover2;
        private EZ_Builder.UCForms.UC.UCHelpHover ucHelpHover3;
        private System.ComponentModel.IContainer components = null;
        private string script = "";
        private string filepath = "";
        /// <summary>
        /// These static fields are shared by every instance of the form and are overwritten on each
        /// SetConfiguration call. run_cmd reads pythonpath, comport and baudrate, and
        /// stringGetRecognizedUserData reads albumpath.
        /// </summary>
        public static string pythonpath  = "";
        public static string albumpath  = "";
        public static string comport = "";
        public static String baudrate = "";
        /// <summary>
        /// Comp and baud are filled from the storage keys "comp" and "baud", with "0" as the
        /// default. The shown methods build their arguments from comport and baudrate instead.
        /// </summary>
        public static String Comp = "";
        public static String baud = "";
        

        /// <summary>
        /// Holds the configuration object last passed to SetConfiguration.
        /// </summary>
        PluginV1 tcf = null;
        

        /// <summary>
        /// A read-only, multiline box that the constructor fills with the option letters that
        /// Omron_Detect_Options accepts.
        /// </summary>
        TextBox txtOption;
        public Omron_HVC_P()
        {
            
            // InitializeComponent creates txtOption, so it must run before the help text is
            // written into that box.
            InitializeComponent();
            txtOption.Text = Environment.NewLine;
            txtOption.Text += "    OPTIONS:" + Environment.NewLine+Environment.NewLine;
            txtOption.Text += "          b - Body Detection"+ System.Environment.NewLine;
            txtOption.Text += "          h - Hand Detection" + System.Environment.NewLine;
            txtOption.Text += "          f - Face Detection" + System.Environment.NewLine;
            txtOption.Text += "          g - Gaze" + System.Environment.NewLine;
            txtOption.Text += "          s - Gender" + System.Environment.NewLine;
            txtOption.Text += "          a - Age" + System.Environment.NewLine;
            txtOption.Text += "          o - Face Orentation" + System.Environment.NewLine;
            txtOption.Text += "          x - Expression" + System.Environment.NewLine;
            txtOption.Text += "          e - Eye Estimation" + System.Environment.NewLine;
            txtOption.Text += "          r - Face Recognition" + System.Environment.NewLine;

        }
        /// <summary>
        /// Returns the base class's configuration unchanged. The keys seeded in SetConfiguration
        /// live in that same configuration's STORAGE.
        /// </summary>
        public override PluginV1 GetConfiguration()
        {
          return  base.GetConfiguration();

        }


        /// <summary>
        /// Loads the stored settings into the static fields and builds the script path. Every key
        /// is seeded first, so the reads that follow never miss, even on a fresh configuration.
        /// </summary>
        public override void SetConfiguration(PluginV1 cf)
        {
            // AddIfNotExist only writes the default when the key is absent, so a value the user
            // saved earlier is kept.
            cf.STORAGE.AddIfNotExist("comp", "0");
            Comp = Convert.ToString(cf.STORAGE["comp"]);
            cf.STORAGE.AddIfNotExist("baud", "0");
            baud = Convert.ToString(cf.STORAGE["baud"]);
            cf.STORAGE.AddIfNotExist("ComPort", "");
            comport = Convert.ToString(cf.STORAGE["ComPort"]);
            cf.STORAGE.AddIfNotExist("BaudRate", "");
            baudrate = Convert.ToString(cf.STORAGE["BaudRate"]);
            // With the default "C:\\Python27", run_cmd starts "C:\\Python27\\python.exe".
            cf.STORAGE.AddIfNotExist("PythonPath", "C:\\Python27");
            pythonpath = Convert.ToString(cf.STORAGE["PythonPath"]);
            cf.STORAGE.AddIfNotExist("AlbumPath", "C:\\Put your album path here");
            albumpath = Convert.ToString(cf.STORAGE["AlbumPath"]);
            // The helper script is expected at Plugins\<plugin GUID>\Script\hvcp.py. run_cmd
            // passes this path as the first argument to python.exe.
            script = Common.CombinePath(Constants.PLUGINS_FOLDER, cf._pluginGUID, "Script", "hvcp.py");
            tcf = cf;

            // The base call comes last, after STORAGE has been seeded and the fields copied.
            base.SetConfiguration(cf);
        }



        /// <summary>
        /// Each command name is compared without regard to case, and each if is checked on its own.
        /// A name that matches none of them does nothing.
        /// </summary>
        public override void SendCommand(string windowCommand, params string[] values)
        {
            if (windowCommand.Equals("Omron_Detect_All", StringComparison.InvariantCultureIgnoreCase))
            {
                // These ten letters cover every option listed in txtOption, so every optional
                // branch in run_cmd reads its data.
                run_cmd("abxefgshor");

            }
            if (windowCommand.Equals("Omron_Detect_Options", StringComparison.InvariantCultureIgnoreCase))
            {
               
                // The caller's first value is passed through as the option letters, for example
                // "fa" for face and age only. The command needs at least one value.
                run_cmd(values[0]);
            }
           
            if (windowCommand.Equals("Omron_Detect_FRASX", StringComparison.InvariantCultureIgnoreCase))
            {
                // Only face, recognition, age, gender and expression are requested. The gaze,
                // orientation, eye, body and hand branches in run_cmd therefore publish zeros or
                // empty strings for the letters it leaves out.
                run_cmd("frasx"); 

            }
            if (windowCommand.Equals("Omron_Detect_FRA", StringComparison.InvariantCultureIgnoreCase))
            {
                run_cmd(  "fra"); 

            }
            
            // values[0] is 1st string passed after the command
            // values[1] is 2nd string passed after the command

        }


        /// <summary>
        /// Lists the command names that SendCommand recognizes. The "[options]" text is only shown
        /// in the listing, and the name SendCommand matches is "Omron_Detect_Options".
        /// </summary>
        public override object[] GetSupportedControlCommands()
        {
            
            return new object[]{
                                "Omron_Detect_All",
                                "Omron_Detect_Options, [options]",
                                "Omron_Detect_FRASX",
                                "Omron_Detect_FRA"
                                };


        }

        /// <summary>
        /// Wraps a value in double quotes for a command line. Any quotes inside are removed first,
        /// and null becomes "" (two quote marks).
        /// </summary>
        private static string QuoteArgument(string value)
        {
            string text = (value ?? "").Replace("\"", "");
            // A trailing backslash is doubled so that it does not escape the closing quote. For
            // example, C:\dir\ becomes "C:\dir\\".
            if (text.EndsWith("\\"))
                text += "\\";
            return "\"" + text + "\"";
        }

        /// <summary>
        /// Runs the helper script with the stored port, baud rate and option letters. It then
        /// parses its output and publishes each reading as a script variable. Any failure in
        /// starting the helper, parsing or key lookup falls to the catch block, which zeroes every
        /// variable and sets $Omron_Camera_Error to "Error".
        /// </summary>
        private void run_cmd(string optionList)
        {
            string argument;

            // With port COM3, baud 9600 and options "fra", the result reads "<script>" -c "COM3"
            // -b "9600" -o "fra".
            argument =  QuoteArgument(script) + " -c " + QuoteArgument(comport);
            argument = argument + " -b " + QuoteArgument(baudrate);
            argument = argument + " -o " + QuoteArgument(optionList);
            ProcessStartInfo start = new ProcessStartInfo();
            // pythonpath must be the folder that holds python.exe, with no trailing backslash, or
            // the joined path gets a doubled separator.
            start.FileName = pythonpath + @"\python.exe";
            start.Arguments = argument;


            start.RedirectStandardOutput = true;
            start.RedirectStandardError = true;
            // Redirecting the output streams requires UseShellExecute to be false, and
            // CreateNoWindow keeps a console window from appearing.
            start.UseShellExecute = false;
            start.CreateNoWindow = true;

            string jsonData = "";
            int end;
            try
            {
                using (Process process = Process.Start(start))
                {
                    // Standard error is drained alongside, so a helper that writes a lot to it
                    // cannot block before its output ends.
                    process.StandardError.ReadToEndAsync();
                    using (StreamReader reader = process.StandardOutput)
                    {
                        // ReadToEnd blocks until the helper closes its output, which normally
                        // happens when it exits. The whole text is then reshaped at once.
                        jsonData = reader.ReadToEnd();
                    
                        jsonData = jsonData + Environment.NewLine;
                        // Single quotes become double quotes, and the "Detection execution:" label
                        // becomes an opening key, so output of the form Detection
                        // execution:{'body': {...}} turns into {"Detection":{"body": {...}}
                        // followed by the added closing brace.
                        jsonData = jsonData.Replace("'", "\"");
                        jsonData = jsonData.Replace("Detection execution:", "{\"Detection\":");
                        jsonData = jsonData + "}";
                    

                    
                    }
                }
           

            
                // Parsing starts at index 0, where the added opening brace sits. The end index
                // that comes back is not used here.
                Dictionary<string,object> root =  ParseJSON(jsonData, 0, out end);
                // A missing key throws KeyNotFoundException and a wrong type throws
                // InvalidCastException, and either one falls to the catch block.
                Dictionary<string, object> Detection = (Dictionary<string, object>)root["Detection"];
                Dictionary<string, object> body = (Dictionary<string, object>)Detection["body"];
                Dictionary<string, object> face = (Dictionary<string, object>)Detection["face"];
                Dictionary<string, object> hand = (Dictionary<string, object>)Detection["hand"];

                
                // Parsed values are strings that keep the spaces that followed each colon, for
                // example " 2". The spaces are stripped before publishing.
                VariableManager.SetVariable("$Omron_Hands_Count", hand["num_detections"].ToString().Replace(" ",""));
                VariableManager.SetVariable("$Omron_face_Count", face["num_detections"].ToString().Replace(" ", ""));
                VariableManager.SetVariable("$Omron_body_Count", body["num_detections"].ToString().Replace(" ", ""));

                string handcount = hand["num_detections"].ToString().Replace(" ", "");
                string facecount = face["num_detections"].ToString().Replace(" ", "");
                string bodycount = body["num_detections"].ToString().Replace(" ", "");

                // Counts are compared as text. A value such as " 0" becomes "0" after stripping,
                // so it takes the zeroing branch.
                if (bodycount != "0")
                    {
                    VariableManager.SetVariable("$Omron_body_Size", body["detect_size"].ToString().Replace(" ", ""));
                    VariableManager.SetVariable("$Omron_body_Reliability", body["reliability"].ToString().Replace(" ", ""));
                    VariableManager.SetVariable("$Omron_body_CoordY", body["coord_y"].ToString().Replace(" ", ""));
                    VariableManager.SetVariable("$Omron_body_CoordX", body["coord_x"].ToString().Replace(" ", ""));
                    // $Omron_Camera_Error is cleared by each branch that actually reads sensor
                    // data, and by the branch for no face, so a successful run leaves it empty.
                    VariableManager.SetVariable("$Omron_Camera_Error", "");
                }
                else 
                {
                    VariableManager.SetVariable("$Omron_body_Size", "0");
                    VariableManager.SetVariable("$Omron_body_Reliability", "0");
                    VariableManager.SetVariable("$Omron_body_CoordY", "0");
                    VariableManager.SetVariable("$Omron_body_CoordX", "0");
                }
                if (handcount != "0")
                {
                    VariableManager.SetVariable("$Omron_hand_Size", hand["detect_size"].ToString().Replace(" ", ""));
                    VariableManager.SetVariable("$Omron_hand_Reliability", hand["reliability"].ToString().Replace(" ", ""));
                    VariableManager.SetVariable("$Omron_hand_CoordY", hand["coord_y"].ToString().Replace(" ", ""));
                    VariableManager.SetVariable("$Omron_hand_CoordX", hand["coord_x"].ToString().Replace(" ", ""));
                    VariableManager.SetVariable("$Omron_Camera_Error", "");
                }
                else
                {
                    VariableManager.SetVariable("$Omron_hand_Size", "0");
                    VariableManager.SetVariable("$Omron_hand_Reliability", "0");
                    VariableManager.SetVariable("$Omron_hand_CoordY", "0");
                    VariableManager.SetVariable("$Omron_hand_CoordX", "0");
                }
                if (facecount != "0")
                {
                    // Each face sub-reading is read only when its letter is in optionList.
                    // Otherwise its variables are reset, so an earlier run's values do not linger.
                    if (optionList.Contains("g"))
                    {
                        Dictionary<string, object> gaze_estimation = (Dictionary<string, object>)face["gaze_estimation"];
                        VariableManager.SetVariable("$Omron_gaze_LeftRight", gaze_estimation["left_and_right_angle"].ToString().Replace(" ", ""));
                        VariableManager.SetVariable("$Omron_gaze_UpDown", gaze_estimation["up_and_down_angle"].ToString().Replace(" ", ""));
                        // Clear empties the nested dictionary after its values have been copied
                        // out. Nothing reads it later in this method.
                        gaze_estimation.Clear();
                        VariableManager.SetVariable("$Omron_Camera_Error", "");
                    }
                    else
                    {
                        VariableManager.SetVariable("$Omron_gaze_LeftRight", "0");
                        VariableManager.SetVariable("$Omron_gaze_UpDown", "0");
                    }
                    if (optionList.Contains("s"))
                    {
                        Dictionary<string, object> gender_estimation = (Dictionary<string, object>)face["gender_estimation"];
                        VariableManager.SetVariable("$Omron_gender", gender_estimation["gender"].ToString().Replace(" ", ""));
                        VariableManager.SetVariable("$Omron_gender_Reliability", gender_estimation["reliability"].ToString().Replace(" ", ""));
                        gender_estimation.Clear();
                        VariableManager.SetVariable("$Omron_Camera_Error", "");
                    }
                    else
                    {
                        VariableManager.SetVariable("$Omron_gender", "");
                        VariableManager.SetVariable("$Omron_gender_Reliability", "0");
                    }
                    if (optionList.Contains("a"))
                    {
                        Dictionary<string, object> age_estimation = (Dictionary<string, object>)face["age_estimation"];
                        VariableManager.SetVariable("$Omron_age", age_estimation["age"].ToString().Replace(" ", ""));
                        VariableManager.SetVariable("$Omron_age_Reliability", age_estimation["reliability"].ToString().Replace(" ", ""));
                        age_estimation.Clear();
                        VariableManager.SetVariable("$Omron_Camera_Error", "");
                    }
                    else
                    {
                        VariableManager.SetVariable("$Omron_age", "0");
                        VariableManager.SetVariable("$Omron_age_Reliability", "0");
                    }
                    if (optionList.Contains("o"))
                    {
                        Dictionary<string, object> face_Orientation = (Dictionary<string, object>)face["face_orientation"];
                        VariableManager.SetVariable("$Omron_face_inclination_angle", face_Orientation["face_inclination_angle"].ToString().Replace(" ", ""));
                        VariableManager.SetVariable("$Omron_face_verticle_angle", face_Orientation["vertical_angle"].ToString().Replace(" ", ""));
                        VariableManager.SetVariable("$Omron_face_orentation_reliability", face_Orientation["reliability"].ToString().Replace(" ", ""));
                        VariableManager.SetVariable("$Omron_face_leftright_direction", face_Orientation["left_and_right_direction"].ToString().Replace(" ", ""));
                        face_Orientation.Clear();
                        VariableManager.SetVariable("$Omron_Camera_Error", "");
                    }
                    else
                    {
                        VariableManager.SetVariable("$Omron_face_inclination_angle", "0");
                        VariableManager.SetVariable("$Omron_face_verticle_angle", "0");
                        VariableManager.SetVariable("$Omron_face_orentation_reliability", "0");
                        VariableManager.SetVariable("$Omron_face_leftright_direction", "0");
                    }
                    if (optionList.Contains("r"))
                    {
                        Dictionary<string, object> face_Recognition = (Dictionary<string, object>)face["face_recognition"];
                        VariableManager.SetVariable("$Omron_user_id", face_Recognition["user_id"].ToString().Replace(" ", ""));
                        VariableManager.SetVariable("$Omron_recognition_score", face_Recognition["score"].ToString().Replace(" ", ""));
                        VariableManager.SetVariable("$Omron_Camera_Error", "");
                        // The ID is parsed as an integer. Text that is not a number throws here,
                        // and the catch block then resets everything, including the counts set
                        // above. Only IDs under 500 trigger an album lookup.
                        if (int.Parse(face_Recognition["user_id"].ToString().Replace(" ", "")) < 500)
                        {
                            VariableManager.SetVariable("$Omron_Recognized_Name", stringGetRecognizedUserData(int.Parse(face_Recognition["user_id"].ToString().Replace(" ", "")), filepath));
                        }
                        face_Recognition.Clear();
                    }
                    else
                    {
                        // These are stored as numbers, not strings. The 500 written here is the
                        // same value that the check above excludes from lookups.
                        VariableManager.SetVariable("$Omron_user_id", 500);
                        VariableManager.SetVariable("$Omron_recognition_score", 0);
                        VariableManager.SetVariable("$Omron_Recognized_Name", "");
                    }
                    if (optionList.Contains("x"))
                    {
                        Dictionary<string, object> facial_Expression_Estimation = (Dictionary<string, object>)face["facial_expression"];
                        VariableManager.SetVariable("$Omron_expression_neg_pos_deg", facial_Expression_Estimation["neg_pos_degree"].ToString().Replace(" ", ""));
                        VariableManager.SetVariable("$Omron_expression_top_score", facial_Expression_Estimation["top_score"].ToString().Replace(" ", ""));
                        VariableManager.SetVariable("$Omron_expression", facial_Expression_Estimation["expression"].ToString().Replace(" ", ""));
                        facial_Expression_Estimation.Clear();
                        VariableManager.SetVariable("$Omron_Camera_Error", "");
                    }
                    else
                    {
                        VariableManager.SetVariable("$Omron_expression_neg_pos_deg", "0");
                        VariableManager.SetVariable("$Omron_expression_top_score", "0");
                        VariableManager.SetVariable("$Omron_expression", "");
                    }
                    if (optionList.Contains("e"))
                    {
                        Dictionary<string, object> eye_Estimation = (Dictionary<string, object>)face["eyes_estimation"];
                        VariableManager.SetVariable("$Omron_eyes_right", eye_Estimation["eyes_head_right"].ToString().Replace(" ", ""));
                        VariableManager.SetVariable("$Omron_eyes_left", eye_Estimation["eyes_head_left"].ToString().Replace(" ", ""));
                        eye_Estimation.Clear();
                        VariableManager.SetVariable("$Omron_Camera_Error", "");
                    }
                    else
                    {
                        VariableManager.SetVariable("$Omron_eyes_right", "0");
                        VariableManager.SetVariable("$Omron_eyes_left", "0");
                    }
                    // The face box fields are gated by the "f" letter, even though the face count
                    // was already read unconditionally.
                    if (optionList.Contains("f"))
                    {
                        VariableManager.SetVariable("$Omron_face_Size", face["detect_size"].ToString().Replace(" ", ""));
                        VariableManager.SetVariable("$Omron_face_Reliability", face["reliability"].ToString().Replace(" ", ""));
                        VariableManager.SetVariable("$Omron_face_CoordY", face["coord_y"].ToString().Replace(" ", ""));
                        VariableManager.SetVariable("$Omron_face_CoordX", face["coord_x"].ToString().Replace(" ", ""));
                        VariableManager.SetVariable("$Omron_Camera_Error", "");
                    }
                    else
                    {
                        VariableManager.SetVariable("$Omron_face_Size", "0");
                        VariableManager.SetVariable("$Omron_face_Reliability", "0");
                        VariableManager.SetVariable("$Omron_face_CoordY", "0");
                        VariableManager.SetVariable("$Omron_face_CoordX", "0");
                  
                    }
                }
                else 
                {
                    // No face was found, so every face-derived variable is reset and the error
                    // flag is cleared, because the run itself succeeded.
                    VariableManager.SetVariable("$Omron_face_Size", "0");
                    VariableManager.SetVariable("$Omron_face_Reliability", "0");
                    VariableManager.SetVariable("$Omron_face_CoordY", "0");
                    VariableManager.SetVariable("$Omron_face_CoordX", "0");

                    VariableManager.SetVariable("$Omron_eyes_right", "0");
                    VariableManager.SetVariable("$Omron_eyes_left", "0");
                    VariableManager.SetVariable("$Omron_expression_neg_pos_deg", "0");
                    VariableManager.SetVariable("$Omron_expression_top_score", "0");
                    VariableManager.SetVariable("$Omron_expression", "");

                    VariableManager.SetVariable("$Omron_face_inclination_angle", "0");
                    VariableManager.SetVariable("$Omron_face_verticle_angle", "0");
                    VariableManager.SetVariable("$Omron_face_orentation_reliability", "0");
                    VariableManager.SetVariable("$Omron_face_leftright_direction", "0");

                    VariableManager.SetVariable("$Omron_age", "0");
                    VariableManager.SetVariable("$Omron_age_Reliability", "0");
                    VariableManager.SetVariable("$Omron_gender", "");
                    VariableManager.SetVariable("$Omron_gender_Reliability", "0");
                    VariableManager.SetVariable("$Omron_gaze_LeftRight", "0");
                    VariableManager.SetVariable("$Omron_gaze_UpDown", "0");


                    VariableManager.SetVariable("$Omron_user_id", 500);
                    VariableManager.SetVariable("$Omron_recognition_score", 0);
                    VariableManager.SetVariable("$Omron_Recognized_Name", "");
                    VariableManager.SetVariable("$Omron_Camera_Error", "");
                }
                // The top-level dictionaries are emptied once all values are published, and
                // GC.Collect then forces a full collection after each run.
                hand.Clear();
                face.Clear();

                body.Clear();
                GC.Collect();
                      

            }
            catch (Exception)
            {
                // Reached for any failure in the try block: the process would not start, parsing
                // failed, a key was missing, a cast was wrong, or an ID was not a number. Every
                // variable run_cmd sets is given its neutral value, and the error flag is set.
                EZBManager.Log("Omron HVC-P -- There was an error communicating with the Omron Sensor.  Please check your settings.");
                VariableManager.SetVariable("$Omron_Camera_Error", "Error");
                VariableManager.SetVariable("$Omron_face_Size", "0");
                VariableManager.SetVariable("$Omron_face_Reliability", "0");
                VariableManager.SetVariable("$Omron_face_CoordY", "0");
                VariableManager.SetVariable("$Omron_face_CoordX", "0");

                VariableManager.SetVariable("$Omron_eyes_right", "0");
                VariableManager.SetVariable("$Omron_eyes_left", "0");
                VariableManager.SetVariable("$Omron_expression_neg_pos_deg", "0");
                VariableManager.SetVariable("$Omron_expression_top_score", "0");
                VariableManager.SetVariable("$Omron_expression", "");

                VariableManager.SetVariable("$Omron_face_inclination_angle", "0");
                VariableManager.SetVariable("$Omron_face_verticle_angle", "0");
                VariableManager.SetVariable("$Omron_face_orentation_reliability", "0");
                VariableManager.SetVariable("$Omron_face_leftright_direction", "0");

                VariableManager.SetVariable("$Omron_age", "0");
                VariableManager.SetVariable("$Omron_age_Reliability", "0");
                VariableManager.SetVariable("$Omron_gender", "");
                VariableManager.SetVariable("$Omron_gender_Reliability", "0");
                VariableManager.SetVariable("$Omron_gaze_LeftRight", "0");
                VariableManager.SetVariable("$Omron_gaze_UpDown", "0");


                VariableManager.SetVariable("$Omron_user_id", 500);
                VariableManager.SetVariable("$Omron_recognition_score", 0);
                VariableManager.SetVariable("$Omron_Recognized_Name", "");

                VariableManager.SetVariable("$Omron_hand_Size", "0");
                VariableManager.SetVariable("$Omron_hand_Reliability", "0");
                VariableManager.SetVariable("$Omron_hand_CoordY", "0");
                VariableManager.SetVariable("$Omron_hand_CoordX", "0");

                VariableManager.SetVariable("$Omron_body_Size", "0");
                VariableManager.SetVariable("$Omron_body_Reliability", "0");
                VariableManager.SetVariable("$Omron_body_CoordY", "0");
                VariableManager.SetVariable("$Omron_body_CoordX", "0");
                VariableManager.SetVariable("$Omron_face_Count", "0");
                VariableManager.SetVariable("$Omron_body_Count", "0");
                VariableManager.SetVariable("$Omron_Hands_Count", "0");


            }
        }
        /// <summary>
        /// Returns the name recorded for a user ID in the album, or "" when the file is missing,
        /// the ID line is absent, or any step throws.
        /// </summary>
        public string stringGetRecognizedUserData(int UserID, string filepath)
        {
            
            try
            {
                string user = "";
                int numberofDigits = UserID.ToString().Length;

                string number = "";
                // Pads the ID to three digits, for example 7 becomes "007" and 42 becomes "042".
                // For four or more digits, number stays empty, int.Parse("") then throws, and the
                // method returns "".
                if (numberofDigits == 1)
                {
                    number = "00" + UserID.ToString();
                }
                if (numberofDigits == 2)
                {
                    number = "0" + UserID.ToString();
                }
                if (numberofDigits == 3)
                {
                    number = UserID.ToString();
                }
                bool foundID = false;
                // The path is rebuilt from albumpath and the padded ID, replacing the argument.
                // For example, album C:\album with ID 7 gives C:\album\007\Userinfo.dat.
                filepath = albumpath + "\\" + number + "\\Userinfo.dat";
                string line = "";
                foundID = false;
                int count = 0;
                // The file is decoded as Windows-1252, so each byte maps to exactly one character.
                using (StreamReader reader = new StreamReader(filepath, Encoding.GetEncoding("windows-1252")))
                {
                    while ((line = reader.ReadLine()) != null)
                    {

                        // NUL bytes become spaces, and all spaces are then removed, so padding
                        // cannot stop a line from matching the ID.
                        line = line.Replace('\0', ' ');
                        line = line.Replace(" ", "");
                        // The line is compared with the unpadded ID. For ID 7 the match is the
                        // line "7", not "007".
                        if (line == int.Parse(number).ToString())
                        {
                            foundID = true;
                            // After the ID line, count is 1 and the increment below makes it 2.
                            // The very next line that is not the ID is then returned as the name.
                            // If that next line equals the ID again, the count restarts.
                            count = 1;
                        }
                        else
                        {
                            if (foundID == true)
                            {
                                if (count == 2)
                                {
                                    count = 2;
                                    user = line;
                                    break;
                                }

                            }
                        }
                        count++;
                    }
                    // Close is redundant inside the using block, because disposal closes the
                    // reader as well.
                    reader.Close();
                }
                return user;
            }
            catch (Exception)
            {
                // Any exception, such as a missing folder or file, gives an empty name. run_cmd
                // then publishes that empty name as $Omron_Recognized_Name.
                return "";
            }
        }

        /// <summary>
        /// A public wrapper that parses from the first character and discards the end index.
        /// </summary>
        public Dictionary<String, object> parseJSONReply(string json)
        {
            int end;
            return ParseJSON(json, 0, out end);   
        }
        /// <summary>
        /// A single-pass scanner that builds a dictionary of strings, nested dictionaries and
        /// lists. Text outside quotes collects in sb. ':' turns it into a key, ',' or '}' stores it
        /// as the key's value, '{' recurses, and '[' ... ']' gathers a list. Numbers stay as
        /// strings, for example {"a": 3} gives "a" -&gt; " 3". end returns the index of the closing
        /// brace, so the caller can skip past the nested object.
        /// </summary>
        private Dictionary<String, Object> ParseJSON(string json, int start, out int end)
        {
            Dictionary<String, Object> jsonDict = new Dictionary<string, object>();
            bool escape_character = false;
            bool escape_value = false;
            bool in_string = false;
            string key = null;
            int inner_end;
            var sb = new StringBuilder();
            Dictionary<String, Object> inner_dict = null;
            List<Object> inner_array = null;

            Regex regex = new Regex(@"\\u([0-9a-z]{4})", RegexOptions.IgnoreCase);


            // Counts the lists that had no key. Such lists are stored as "array0", "array1" and so
            // on.
            int auto_generated_keys = 0;

            for (int i = start; i < json.Length; ++i)
            {
                char c = json[i];

                // A backslash toggles the escape state, so a doubled backslash (\\) cancels itself
                // out and the character after it is read normally.
                if (c == '\\') escape_character = !escape_character;

                if (!escape_character)
                {
                    // Quote marks are never stored. They only switch string mode, so structural
                    // characters inside a string are appended rather than acted on.
                    if (c == '"')
                    {
                        in_string = !in_string;
                        // In a list, each closing quote stores the collected text as one element
                        // and clears the buffer.
                        if (!in_string && inner_array != null)
                        {

                            inner_array.Add(DecodeString(regex, sb.ToString()));
                            sb.Length = 0;
                        }
                        continue;
                    }
                    else if (!in_string)
                    {
                        switch (c)
                        {
                            case '{':
                                // The opening brace of this object is skipped. A brace anywhere
                                // else starts a nested object, and parsing resumes after its
                                // closing brace, at inner_end.
                                if (i != start)
                                {
                                    inner_dict = ParseJSON(json, i, out inner_end);

                                    if (inner_array != null) inner_array.Add(inner_dict);
                                    else
                                    {
                                        jsonDict.Add(key, inner_dict);
                                        key = null;
                                    }
                                    i = inner_end;
                                }
                                continue;
                            case '}':
                                // Reports where this object ends, so a recursive caller can
                                // continue from there.
                                end = i;
                                if (key != null)
                                {

                                    // The final key/value pair has no comma after it, so it is
                                    // committed here. With no pending key, the buffer is dropped.
                                    if (inner_array != null) jsonDict.Add(key, inner_array);
                                    else
                                    {
                                        jsonDict.Add(key, DecodeString(regex, sb.ToString()));
                                    }
                                }
                                return jsonDict;
                            case '[':
                                // Starting a list replaces any previous list. Nested lists are
                                // therefore not tracked separately.
                                inner_array = new List<Object>();
                                continue;
                            case ']':
                                // A list with no key gets a generated one. For example, the first
                                // keyless list in an object is stored as "array0".
                                if (key == null)
                                {
                                    key = "array" + auto_generated_keys;
                                    auto_generated_keys += 1;
                                }
                                // An unquoted last element, such as the 3 in [1, 3], is still in
                                // the buffer at the bracket. It is added here, spaces included.
                                if (inner_array != null && sb.Length > 0)
                                {
                                    inner_array.Add(sb.ToString());
                                    sb.Length = 0;
                                }
                                jsonDict.Add(key, inner_array);
                                inner_array = null;
                                key = null;

                                continue;
                            case ',':
                                // Outside a list, a comma commits the pending key and its value.
                                // Inside a list, it stores an unquoted element, such as " 2" in
                                // [1, 2].
                                if (inner_array == null && key != null)
                                {
                                    jsonDict.Add(key, DecodeString(regex, sb.ToString()));
                                    key = null;
                                    sb.Length = 0;
                                }
                                if (inner_array != null && sb.Length > 0)
                                {
                                    inner_array.Add(sb.ToString());
                                    sb.Length = 0;
                                }

                                continue;
                            case ':':
                                // Spaces are stripped from keys only. After ", " the buffer holds
                                // " b", which becomes the key "b".
                                key = DecodeString(regex, sb.ToString());
                                key = key.Replace(" ", "");
                                sb.Length = 0;

                                continue;
                        }

                    }
                }

                // Escaped characters are appended as-is, so for \" both the backslash and the
                // quote are kept. DecodeString later turns the pair into a single quote mark.
                sb.Append(c);

                // Tracing \": the backslash sets escape_character, and the next character clears
                // it once escape_value has flagged that an escaped character is being consumed.
                if (escape_value) escape_character = false;
                if (escape_character)
                    escape_value = true;
                else
                    escape_value = false;
            }

            // Input with no closing brace returns whatever was collected, and end points at the
            // last character.
            end = json.Length - 1;
            return jsonDict; //if input is malformed, return what we've got....
        }

        private string DecodeString(Regex regex, string str)
        {
            return Regex.Unescape(regex.Replace(str, match => char.ConvertFromUtf32(Int32.Parse(match.Groups[1].Value, System.Globalization.NumberStyles.HexNumber))));
        }



        /// <summary>
        /// Wired to the form's Load event in InitializeComponent. It has no body.
        /// </summary>
        private void Omron_HVC_P_Load(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Opens the settings dialog on the current configuration and keeps the edited one only
        /// when the dialog returns OK. Cancelling leaves _cf unchanged.
        /// </summary>
        private void btnConfig_Click(object sender, EventArgs e)
        {
            try
            {
                //Call the Configuration form with current cf
                using (ConfigForm cf = new ConfigForm(_cf))
                {

                    //If the dialogresult is "ok", save the information
                    if (cf.ShowDialog() == DialogResult.OK)
                        _cf = cf.GetConfig;
                }
            }
            catch
            {
                // Any exception from the dialog resets every sensor variable to the same neutral
                // values the run_cmd catch block uses, and sets the error flag.
                EZBManager.Log("Omron HVC-P -- There was an error communicating with the Omron Sensor, it is not detected.  Please check the camera.");
                VariableManager.SetVariable("$Omron_Camera_Error", "Error");
                VariableManager.SetVariable("$Omron_face_Size", "0");
                VariableManager.SetVariable("$Omron_face_Reliability", "0");
                VariableManager.SetVariable("$Omron_face_CoordY", "0");
                VariableManager.SetVariable("$Omron_face_CoordX", "0");

                VariableManager.SetVariable("$Omron_eyes_right", "0");
                VariableManager.SetVariable("$Omron_eyes_left", "0");
                VariableManager.SetVariable("$Omron_expression_neg_pos_deg", "0");
                VariableManager.SetVariable("$Omron_expression_top_score", "0");
                VariableManager.SetVariable("$Omron_expression", "");

                VariableManager.SetVariable("$Omron_face_inclination_angle", "0");
                VariableManager.SetVariable("$Omron_face_verticle_angle", "0");
                VariableManager.SetVariable("$Omron_face_orentation_reliability", "0");
                VariableManager.SetVariable("$Omron_face_leftright_direction", "0");

                VariableManager.SetVariable("$Omron_age", "0");
                VariableManager.SetVariable("$Omron_age_Reliability", "0");
                VariableManager.SetVariable("$Omron_gender", "");
                VariableManager.SetVariable("$Omron_gender_Reliability", "0");
                VariableManager.SetVariable("$Omron_gaze_LeftRight", "0");
                VariableManager.SetVariable("$Omron_gaze_UpDown", "0");


                VariableManager.SetVariable("$Omron_user_id", 500);
                VariableManager.SetVariable("$Omron_recognition_score", 0);
                VariableManager.SetVariable("$Omron_Recognized_Name", "");

                VariableManager.SetVariable("$Omron_hand_Size", "0");
                VariableManager.SetVariable("$Omron_hand_Reliability", "0");
                VariableManager.SetVariable("$Omron_hand_CoordY", "0");
                VariableManager.SetVariable("$Omron_hand_CoordX", "0");

                VariableManager.SetVariable("$Omron_body_Size", "0");
                VariableManager.SetVariable("$Omron_body_Reliability", "0");
                VariableManager.SetVariable("$Omron_body_CoordY", "0");
                VariableManager.SetVariable("$Omron_body_CoordX", "0");
                VariableManager.SetVariable("$Omron_face_Count", "0");
                VariableManager.SetVariable("$Omron_body_Count", "0");
                VariableManager.SetVariable("$Omron_Hands_Count", "0");
            }

        }

       
        Button btnLaunchOmron;
        
        /// <summary>
        /// Starts a program at a fixed path under the plugin folder. If the file is missing, the
        /// exception is logged and nothing else changes.
        /// </summary>
        private void btnLaunchOmron_Click(object sender, EventArgs e)
        {
            try
            {
                Process process = new Process();// creating process
                process.StartInfo.FileName = "C:\\Users\\Public\\Documents\\EZ-Builder\\Plugins\\d42aefd8-17e4-470b-ae5a-fabdd747035d\\EvaluationSoftware_rev.2.4.1\\HVCDemoE.exe";
                process.Start();
                // Disposing the Process object releases only this handle. The launched program
                // keeps running.
                process.Dispose();
            }
            catch
            {
                EZBManager.Log("There was an error attemping to open the Plugin folder and open the HVCDemoE.exe");
            }
        }
        Button btnLaunchFolder;
        
        /// <summary>
        /// Starts the plugin folder's path as a process, which hands it to the shell to open in a
        /// window. A failure is only logged.
        /// </summary>
        private void btnLaunchFolder_Click(object sender, EventArgs e)
        {
            try
            {
                Process process = new Process();// creating process
                process.StartInfo.FileName = "C:\\Users\\Public\\Documents\\EZ-Builder\\Plugins\\d42aefd8-17e4-470b-ae5a-fabdd747035d";
                process.Start();
                process.Dispose();
            }
            catch
            {
                EZBManager.Log("There was an error attemping to open the Plugin folder.");
            }
        }
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // The components container is disposed only on an explicit dispose, not from a
            // finalizer.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Omron_HVC_P));
            this.btnConfig = new System.Windows.Forms.Button();
            this.txtOption = new System.Windows.Forms.TextBox();
            this.ucHelpHover1 = new EZ_Builder.UCForms.UC.UCHelpHover();
            this.btnLaunchOmron = new System.Windows.Forms.Button();
            this.ucHelpHover2 = new EZ_Builder.UCForms.UC.UCHelpHover();
            this.ucHelpHover3 = new EZ_Builder.UCForms.UC.UCHelpHover();
            this.btnLaunchFolder = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // btnConfig
            // 
            this.btnConfig.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnConfig.Location = new System.Drawing.Point(3, 3);
            this.btnConfig.Name = "btnConfig";
            this.btnConfig.Size = new System.Drawing.Size(98, 23);
            this.btnConfig.TabIndex = 0;
            this.btnConfig.Text = "Configure";
            this.btnConfig.UseVisualStyleBackColor = true;
            this.btnConfig.Click += new System.EventHandler(this.btnConfig_Click);
            // 
            // txtOption
            // 
            this.txtOption.BackColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.txtOption.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtOption.Enabled = false;
            this.txtOption.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtOption.ForeColor = System.Drawing.SystemColors.Info;
            this.txtOption.Location = new System.Drawing.Point(3, 32);
            this.txtOption.Multiline = true;
            this.txtOption.Name = "txtOption";
            this.txtOption.Size = new System.Drawing.Size(183, 195);
            this.txtOption.TabIndex = 1;
            // 
            // ucHelpHover1
            // 
            this.ucHelpHover1.Location = new System.Drawing.Point(104, 6);
            this.ucHelpHover1.Margin = new System.Windows.Forms.Padding(0);
            this.ucHelpHover1.Name = "ucHelpHover1";
            this.ucHelpHover1.SetHelpText = resources.GetString("ucHelpHover1.SetHelpText");
            this.ucHelpHover1.Size = new System.Drawing.Size(20, 20);
            this.ucHelpHover1.TabIndex = 2;
            // 
            // btnLaunchOmron
            // 
            this.btnLaunchOmron.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnLaunchOmron.Location = new System.Drawing.Point(3, 262);
            this.btnLaunchOmron.Name = "btnLaunchOmron";
            this.btnLaunchOmron.Size = new System.Drawing.Size(98, 23);
            this.btnLaunchOmron.TabIndex = 3;
            this.btnLaunchOmron.Text = "Omron .Exe";
            this.btnLaunchOmron.UseVisualStyleBackColor = true;
            this.btnLaunchOmron.Click += new System.EventHandler(this.btnLaunchOmron_Click);
            // 
            // ucHelpHover2
            // 
            this.ucHelpHover2.Location = new System.Drawing.Point(104, 265);
            this.ucHelpHover2.Margin = new System.Windows.Forms.Padding(0);
            this.ucHelpHover2.Name = "ucHelpHover2";
            this.ucHelpHover2.SetHelpText = resources.GetString("ucHelpHover2.SetHelpText");
            this.ucHelpHover2.Size = new System.Drawing.Size(20, 20);
            this.ucHelpHover2.TabIndex = 4;
            // 
            // ucHelpHover3
            // 
            this.ucHelpHover3.Location = new System.Drawing.Point(104, 236);
            this.ucHelpHover3.Margin = new System.Windows.Forms.Padding(0);
            this.ucHelpHover3.Name = "ucHelpHover3";
            this.ucHelpHover3.SetHelpText = resources.GetString("ucHelpHover3.SetHelpText");
            this.ucHelpHover3.Size = new System.Drawing.Size(20, 20);
            this.ucHelpHover3.TabIndex = 6;
            // 
            // btnLaunchFolder
            // 
            this.btnLaunchFolder.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnLaunchFolder.Location = new System.Drawing.Point(3, 233);
            this.btnLaunchFolder.Name = "btnLaunchFolder";
            this.btnLaunchFolder.Size = new System.Drawing.Size(98, 23);
            this.btnLaunchFolder.TabIndex = 5;
            this.btnLaunchFolder.Text = "Plugin Folder";
            this.btnLaunchFolder.UseVisualStyleBackColor = true;
            this.btnLaunchFolder.Click += new System.EventHandler(this.btnLaunchFolder_Click);
            // 
            // Omron_HVC_P
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(192, 291);
            this.Controls.Add(this.ucHelpHover3);
            this.Controls.Add(this.btnLaunchFolder);
            this.Controls.Add(this.ucHelpHover2);
            this.Controls.Add(this.btnLaunchOmron);
            this.Controls.Add(this.ucHelpHover1);
            this.Controls.Add(this.txtOption);
            this.Controls.Add(this.btnConfig);
            this.Name = "Omron_HVC_P";
            this.Text = "Omron_HVC_P2";
            this.Load += new System.EventHandler(this.Omron_HVC_P_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        
    }
}
