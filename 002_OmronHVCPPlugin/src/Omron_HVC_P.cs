/*
 * Runs a Python script against the sensor on demand and turns its printed result into script
 * variables whose names end in "_2". SetConfiguration fills the static com port, baud rate and
 * Python folder, and builds the script and recognition-data paths, so it has to run before
 * SendCommand does anything useful. SendCommand maps each control command to a string of option
 * letters and calls run_cmd. run_cmd starts python.exe, rewrites the captured output into JSON
 * text, parses it with ParseJSON into nested dictionaries and publishes the values. For face
 * recognition, the user id is turned into a name by reading a per-user file under the RegistData
 * folder.
 */
using System;
using System.Collections.Generic;
using EZ_Builder;
using EZ_Builder.Scripting;
using EZ_Builder.UCForms;
using System.IO.Ports;
using System.Windows.Forms;
using System.IO;
using System.Diagnostics;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;


namespace OmronHVCP_Plugin
{
    public partial class Omron_HVC_P : FormPluginMaster
    {
        /// <summary>
        /// These are static, so every instance of this form shares one value. SetConfiguration
        /// overwrites all three from storage, with PythonPath defaulting to C:\Python27 and the
        /// other two to an empty string.
        /// </summary>
        public static string pythonpath = "";
        public static string comport = "";
        public static string baudrate = "";

        public static string Comp = "";
        public static string baud = "";


        /// <summary>
        /// Both are set in SetConfiguration. script is the full path of hvcp.py passed to
        /// python.exe, and filepath is the RegistData folder whose numbered subfolders hold the
        /// user files read by stringGetRecognizedUserData.
        /// </summary>
        string script = "";
        string filepath = "";
        EZ_Builder.Config.Sub.PluginV1 tcf = null;
        public Omron_HVC_P()
        {
            // The legend letters match the checks in run_cmd. Letters g, s, a, o, r, x, e and f
            // select face sub-results there, while body and hand values are read whatever letters
            // are given.
            InitializeComponent();
            txtOption.Text = System.Environment.NewLine;
            txtOption.Text += @"    OPTIONS:" + System.Environment.NewLine + System.Environment.NewLine;
            txtOption.Text += @"          b - Body Detection" + System.Environment.NewLine;
            txtOption.Text += @"          h - Hand Detection" + System.Environment.NewLine;
            txtOption.Text += @"          f - Face Detection" + System.Environment.NewLine;
            txtOption.Text += @"          g - Gaze" + System.Environment.NewLine;
            txtOption.Text += @"          s - Gender" + System.Environment.NewLine;
            txtOption.Text += @"          a - Age" + System.Environment.NewLine;
            txtOption.Text += @"          o - Face Orentation" + System.Environment.NewLine;
            txtOption.Text += @"          x - Expression" + System.Environment.NewLine;
            txtOption.Text += @"          e - Eye Estimation" + System.Environment.NewLine;
            txtOption.Text += @"          r - Face Recognition" + System.Environment.NewLine;
        }

        /// <summary>
        /// Adds nothing to the base configuration.
        /// </summary>
        public override EZ_Builder.Config.Sub.PluginV1 GetConfiguration()
        {
            return base.GetConfiguration();
        }
        public override void SetConfiguration(EZ_Builder.Config.Sub.PluginV1 cf)
        {
            // AddIfNotExist writes a default only for a missing key, so an existing stored value
            // is kept and the indexer reads below cannot miss. A new plugin therefore starts with
            // an empty com port and baud rate, which run_cmd passes on as empty -c and -b
            // arguments.
            cf.STORAGE.AddIfNotExist("comp", "0");
            Comp = Convert.ToString(cf.STORAGE["comp"]);
            cf.STORAGE.AddIfNotExist("baud", "0");
            baud = Convert.ToString(cf.STORAGE["baud"]);
            cf.STORAGE.AddIfNotExist("ComPort", "");
            comport = Convert.ToString(cf.STORAGE["ComPort"]);
            cf.STORAGE.AddIfNotExist("BaudRate", "");
            baudrate = Convert.ToString(cf.STORAGE["BaudRate"]);
            cf.STORAGE.AddIfNotExist("PythonPath", @"C:\Python27");
            pythonpath = Convert.ToString(cf.STORAGE["PythonPath"]);

            // Both paths sit under this plugin's own folder, named by its GUID inside the plugins
            // folder. filepath ends at RegistData, and stringGetRecognizedUserData adds the
            // three-digit user folder and the file name.
            filepath = Common.CombinePath(Constants.PLUGINS_FOLDER, cf._pluginGUID, @"EvaluationSoftware_rev.2.4.1\HVC-P\0\RegistData");
            script = Common.CombinePath(Constants.PLUGINS_FOLDER, cf._pluginGUID, @"Script", @"hvcp.py");

            tcf = cf;
            base.SetConfiguration(cf);
        }

        public override void SendCommand(string windowCommand, params string[] values)
        {
            // Each command is checked with a separate if and compared ignoring case, so
            // "omron_detect_all" also matches; an unknown command does nothing.
            if (windowCommand.Equals("Omron_Detect_All", StringComparison.InvariantCultureIgnoreCase))
            {
                // The ten letters cover every option in the legend.
                run_cmd("abxefgshor");
            }
            if (windowCommand.Equals("Omron_Detect_Options", StringComparison.InvariantCultureIgnoreCase))
            {
                // The first value is passed as the option letter string, for example "fg" for face
                // detection plus gaze, so at least one value must be supplied.
                run_cmd(values[0]);
            }
            if (windowCommand.Equals("Omron_Detect_FRASX", StringComparison.InvariantCultureIgnoreCase))
            {
                // Selects face detection, recognition, age, gender and expression.
                run_cmd("frasx");
            }
        }

        public override object[] GetSupportedControlCommands()
        {
            // This text is listed as the plugin's control commands. The bracketed part of the
            // second entry names the option string that SendCommand reads from values[0].
            return new object[] {
                    "Omron_Detect_All",
                    "Omron_Detect_Options, [options]",
                "Omron_Detect_FRASX"
                    };
        }

        /// <summary>
        /// Runs the script once and blocks until its standard output closes, then maps the parsed
        /// result onto variables. Every failure inside the try, from a missing python.exe to a
        /// missing key or a failed cast, ends in the catch, which marks $Omron_Camera_Error_2.
        /// Variables already set before the failure keep their new values.
        /// </summary>
        private void run_cmd(string optionList)
        {
            // With comport "COM5", baudrate "9600" and options "fa", the arguments become the
            // quoted script path followed by -c COM5 -b 9600 -o "fa".
            string argms = "\"" + script + "\"";
            argms = argms + " -c " + comport;
            argms = argms + " -b " + baudrate;
            // Double quotes and backslashes are removed from the letters so they cannot end the
            // quoted -o argument early; a null list becomes an empty string here.
            argms = argms + " -o \"" + (optionList ?? "").Replace("\"", "").Replace("\\", "") + "\"";
            ProcessStartInfo start = new ProcessStartInfo();
            // pythonpath holds a folder, so the executable name is appended after a backslash; a
            // path stored with a trailing backslash yields a doubled one.
            start.FileName = pythonpath + @"\python.exe";
            start.Arguments = argms;
            // Redirecting the streams requires UseShellExecute to be false, and CreateNoWindow
            // keeps the console hidden.
            start.RedirectStandardOutput = true;
            start.RedirectStandardError = true;
            start.UseShellExecute = false;
            start.CreateNoWindow = true;
            string myOutString = "";
            
            try
            {
                // Process.Start returns once the script is launched; reading standard output to
                // its end is what makes this call wait for the script.
                using (Process process = Process.Start(start))
                {
                    // Standard error is drained alongside, so a script that writes a lot to it
                    // cannot block before standard output ends.
                    process.StandardError.ReadToEndAsync();
                    using (StreamReader reader = process.StandardOutput)
                    {
                        // Read the whole of standard output before the process is disposed.
                        myOutString = reader.ReadToEnd();
                        // The text is reshaped into something ParseJSON can read. Single quotes
                        // become double quotes, the "Detection execution:" label becomes an
                        // opening {"Detection": and a closing brace is appended. For example,
                        // Detection execution: {'face': {'num_detections': 1}} becomes
                        // {"Detection": {"face": {"num_detections": 1}}} with the newline before
                        // the last brace.
                        myOutString += System.Environment.NewLine;
                        myOutString = myOutString.Replace("'", @"""");
                        myOutString = myOutString.Replace("Detection execution:", @"{""Detection"":");
                        myOutString += @"}";

                    }
                }

                int end;

                // ParseJSON keeps unquoted values as raw text, so a count parsed from
                // "num_detections": 1 arrives as " 1", and every read below strips spaces before
                // use. A missing key throws KeyNotFoundException and a non-object value fails the
                // cast; both land in the catch.
                Dictionary<string, object> jsonDecode = ParseJSON(myOutString, 0, out end);
                Dictionary<string, object> detection = (Dictionary<string, object>)jsonDecode["Detection"];
                Dictionary<string, object> body_dict = (Dictionary<string, object>)detection["body"];
                Dictionary<string, object> face_dict = (Dictionary<string, object>)detection["face"];
                Dictionary<string, object> hand_dict = (Dictionary<string, object>)detection["hand"];

                // The counts are published before any branch, so they are current even when a
                // later read fails.
                VariableManager.SetVariable("$Omron_Hands_Count_2", hand_dict["num_detections"].ToString().Replace(" ", ""));
                VariableManager.SetVariable("$Omron_face_Count_2", face_dict["num_detections"].ToString().Replace(" ", ""));
                VariableManager.SetVariable("$Omron_body_Count_2", body_dict["num_detections"].ToString().Replace(" ", ""));

                string hands_num = hand_dict["num_detections"].ToString().Replace(" ", "");
                string faces_num = face_dict["num_detections"].ToString().Replace(" ", "");
                string body_num = body_dict["num_detections"].ToString().Replace(" ", "");


                // Counts are compared as text, so only exactly "0" counts as none; a count of "00"
                // would take the read branch.
                if (body_num != "0")
                {
                    VariableManager.SetVariable("$Omron_body_Size_2", body_dict["detect_size"].ToString().Replace(" ", ""));
                    VariableManager.SetVariable("$Omron_body_Reliability_2", body_dict["reliability"].ToString().Replace(" ", ""));
                    VariableManager.SetVariable("$Omron_body_CoordY_2", body_dict["coord_y"].ToString().Replace(" ", ""));
                    VariableManager.SetVariable("$Omron_body_CoordX_2", body_dict["coord_x"].ToString().Replace(" ", ""));
                    VariableManager.SetVariable("$Omron_Camera_Error_2", "");
                }
                else
                {
                    // With nothing detected, the body variables are reset to "0" rather than left
                    // at an earlier run's values.
                    VariableManager.SetVariable("$Omron_body_Size_2", "0");
                    VariableManager.SetVariable("$Omron_body_Reliability_2", "0");
                    VariableManager.SetVariable("$Omron_body_CoordY_2", "0");
                    VariableManager.SetVariable("$Omron_body_CoordX_2", "0");
                }
                if (hands_num != "0")
                {
                    VariableManager.SetVariable("$Omron_hand_Size_2", hand_dict["detect_size"].ToString().Replace(" ", ""));
                    VariableManager.SetVariable("$Omron_hand_Reliability_2", hand_dict["reliability"].ToString().Replace(" ", ""));
                    VariableManager.SetVariable("$Omron_hand_CoordY_2", hand_dict["coord_y"].ToString().Replace(" ", ""));
                    VariableManager.SetVariable("$Omron_hand_CoordX_2", hand_dict["coord_x"].ToString().Replace(" ", ""));
                    VariableManager.SetVariable("$Omron_Camera_Error_2", "");
                }
                else
                {
                    VariableManager.SetVariable("$Omron_hand_Size_2", "0");
                    VariableManager.SetVariable("$Omron_hand_Reliability_2", "0");
                    VariableManager.SetVariable("$Omron_hand_CoordY_2", "0");
                    VariableManager.SetVariable("$Omron_hand_CoordX_2", "0");
                }
                // Each face sub-result is read only when its letter is in optionList. Contains is
                // case-sensitive, so "G" does not select gaze. An absent letter resets that group
                // to "0" or an empty string, and for a present letter the key must exist in the
                // face entry, or the lookup or cast throws.
                if (faces_num != "0")
                {
                    if (optionList.Contains("g"))
                    {
                        Dictionary<string, object> gaze_dict = (Dictionary<string, object>)face_dict["gaze_estimation"];
                        VariableManager.SetVariable("$Omron_gaze_LeftRight_2", gaze_dict["left_and_right_angle"].ToString().Replace(" ", ""));
                        VariableManager.SetVariable("$Omron_gaze_UpDown_2", gaze_dict["up_and_down_angle"].ToString().Replace(" ", ""));
                        // Clear empties the nested dictionary after its values are copied out.
                        gaze_dict.Clear(); VariableManager.SetVariable("$Omron_Camera_Error_2", "");
                    }
                    else
                    {
                        VariableManager.SetVariable("$Omron_gaze_LeftRight_2", "0");
                        VariableManager.SetVariable("$Omron_gaze_UpDown_2", "0");
                    }

                    if (optionList.Contains("s"))
                    {
                        Dictionary<string, object> gender_dict = (Dictionary<string, object>)face_dict["gender_estimation"];
                        VariableManager.SetVariable("$Omron_gender_2", gender_dict["gender"].ToString().Replace(" ", ""));
                        VariableManager.SetVariable("$Omron_gender_Reliability_2", gender_dict["reliability"].ToString().Replace(" ", ""));
                        gender_dict.Clear(); VariableManager.SetVariable("$Omron_Camera_Error_2", "");
                    }
                    else
                    {
                        VariableManager.SetVariable("$Omron_gender_2", "");
                        VariableManager.SetVariable("$Omron_gender_Reliability_2", "0");
                    }

                    if (optionList.Contains("a"))
                    {
                        Dictionary<string, object> age_dict = (Dictionary<string, object>)face_dict["age_estimation"];
                        VariableManager.SetVariable("$Omron_age_2", age_dict["age"].ToString().Replace(" ", ""));
                        VariableManager.SetVariable("$Omron_age_Reliability_2", age_dict["reliability"].ToString().Replace(" ", ""));
                        age_dict.Clear(); VariableManager.SetVariable("$Omron_Camera_Error_2", "");
                    }
                    else
                    {
                        VariableManager.SetVariable("$Omron_age_2", "0");
                        VariableManager.SetVariable("$Omron_age_Reliability_2", "0");
                    }

                    if (optionList.Contains("o"))
                    {
                        Dictionary<string, object> orientation_dict = (Dictionary<string, object>)face_dict["face_orientation"];
                        VariableManager.SetVariable("$Omron_face_inclination_angle_2", orientation_dict["face_inclination_angle"].ToString().Replace(" ", ""));
                        VariableManager.SetVariable("$Omron_face_verticle_angle_2", orientation_dict["vertical_angle"].ToString().Replace(" ", ""));
                        VariableManager.SetVariable("$Omron_face_orentation_reliability_2", orientation_dict["reliability"].ToString().Replace(" ", ""));
                        VariableManager.SetVariable("$Omron_face_leftright_direction_2", orientation_dict["left_and_right_direction"].ToString().Replace(" ", ""));
                        orientation_dict.Clear(); VariableManager.SetVariable("$Omron_Camera_Error_2", "");
                    }
                    else
                    {
                        VariableManager.SetVariable("$Omron_face_inclination_angle_2", "0");
                        VariableManager.SetVariable("$Omron_face_verticle_angle_2", "0");
                        VariableManager.SetVariable("$Omron_face_orentation_reliability_2", "0");
                        VariableManager.SetVariable("$Omron_face_leftright_direction_2", "0");
                    }

                    if (optionList.Contains("r"))
                    {
                        Dictionary<string, object> recognition_dict = (Dictionary<string, object>)face_dict["face_recognition"];
                        VariableManager.SetVariable("$Omron_user_id_2", recognition_dict["user_id"].ToString().Replace(" ", ""));
                        VariableManager.SetVariable("$Omron_recognition_score_2", recognition_dict["score"].ToString().Replace(" ", ""));
                        VariableManager.SetVariable("$Omron_Camera_Error_2", "");
                        // Only ids below 500 are looked up; for 500 or above,
                        // $Omron_Recognized_Name_2 keeps whatever it held before. int.Parse throws
                        // on non-numeric text, which lands in the catch.
                        if (int.Parse(recognition_dict["user_id"].ToString().Replace(" ", "")) < 500)
                        {
                            // The id is parsed a second time for the lookup. The name is empty
                            // when no matching user file or line is found.
                            VariableManager.SetVariable("$Omron_Recognized_Name_2", stringGetRecognizedUserData(int.Parse(recognition_dict["user_id"].ToString().Replace(" ", "")), filepath));
                        }
                        recognition_dict.Clear();
                    }
                    else
                    {
                        // These two are set as numbers rather than text, and the id written here
                        // is 500, which the lookup above skips.
                        VariableManager.SetVariable("$Omron_user_id_2", 500);
                        VariableManager.SetVariable("$Omron_recognition_score_2", 0);
                        VariableManager.SetVariable("$Omron_Recognized_Name_2", "");
                    }

                    if (optionList.Contains("x"))
                    {
                        Dictionary<string, object> expression_dict = (Dictionary<string, object>)face_dict["facial_expression"];
                        VariableManager.SetVariable("$Omron_expression_neg_pos_deg_2", expression_dict["neg_pos_degree"].ToString().Replace(" ", ""));
                        VariableManager.SetVariable("$Omron_expression_top_score_2", expression_dict["top_score"].ToString().Replace(" ", ""));
                        VariableManager.SetVariable("$Omron_expression_2", expression_dict["expression"].ToString().Replace(" ", ""));
                        expression_dict.Clear(); VariableManager.SetVariable("$Omron_Camera_Error_2", "");
                    }
                    else
                    {
                        VariableManager.SetVariable("$Omron_expression_neg_pos_deg_2", "0");
                        VariableManager.SetVariable("$Omron_expression_top_score_2", "0");
                        VariableManager.SetVariable("$Omron_expression_2", "");
                    }




                    if (optionList.Contains("e"))
                    {
                        Dictionary<string, object> eyes_dict = (Dictionary<string, object>)face_dict["eyes_estimation"];
                        VariableManager.SetVariable("$Omron_eyes_right_2", eyes_dict["eyes_head_right"].ToString().Replace(" ", ""));
                        VariableManager.SetVariable("$Omron_eyes_left_2", eyes_dict["eyes_head_left"].ToString().Replace(" ", ""));
                        eyes_dict.Clear(); VariableManager.SetVariable("$Omron_Camera_Error_2", "");
                    }
                    else
                    {
                        VariableManager.SetVariable("$Omron_eyes_right_2", "0");
                        VariableManager.SetVariable("$Omron_eyes_left_2", "0");
                    }

                    // The face count is published regardless of letters, but position, size and
                    // reliability need the "f" letter.
                    if (optionList.Contains("f"))
                    {
                        VariableManager.SetVariable("$Omron_face_Size_2", face_dict["detect_size"].ToString().Replace(" ", ""));
                        VariableManager.SetVariable("$Omron_face_Reliability_2", face_dict["reliability"].ToString().Replace(" ", ""));
                        VariableManager.SetVariable("$Omron_face_CoordY_2", face_dict["coord_y"].ToString().Replace(" ", ""));
                        VariableManager.SetVariable("$Omron_face_CoordX_2", face_dict["coord_x"].ToString().Replace(" ", ""));
                        VariableManager.SetVariable("$Omron_Camera_Error_2", "");
                    }
                    else
                    {
                        VariableManager.SetVariable("$Omron_face_Size_2", "0");
                        VariableManager.SetVariable("$Omron_face_Reliability_2", "0");
                        VariableManager.SetVariable("$Omron_face_CoordY_2", "0");
                        VariableManager.SetVariable("$Omron_face_CoordX_2", "0");
                    }
                }
                else//facess==0
                {
                    // With no faces, every face group is reset whatever the letters, and the user
                    // id is set to 0 here, not the 500 used when "r" is absent.
                    VariableManager.SetVariable("$Omron_face_Size_2", "0");
                    VariableManager.SetVariable("$Omron_face_Reliability_2", "0");
                    VariableManager.SetVariable("$Omron_face_CoordY_2", "0");
                    VariableManager.SetVariable("$Omron_face_CoordX_2", "0");
                    VariableManager.SetVariable("$Omron_eyes_right_2", "0");
                    VariableManager.SetVariable("$Omron_eyes_left_2", "0");
                    VariableManager.SetVariable("$Omron_expression_neg_pos_deg_2", "0");
                    VariableManager.SetVariable("$Omron_expression_top_score_2", "0");
                    VariableManager.SetVariable("$Omron_expression_2", "");
                    VariableManager.SetVariable("$Omron_face_inclination_angle_2", "0");
                    VariableManager.SetVariable("$Omron_face_verticle_angle_2", "0");
                    VariableManager.SetVariable("$Omron_face_orentation_reliability_2", "0");
                    VariableManager.SetVariable("$Omron_face_leftright_direction_2", "0");
                    VariableManager.SetVariable("$Omron_age_2", "0");
                    VariableManager.SetVariable("$Omron_age_Reliability_2", "0");
                    VariableManager.SetVariable("$Omron_gender_2", "");
                    VariableManager.SetVariable("$Omron_gender_Reliability_2", "0");
                    VariableManager.SetVariable("$Omron_gaze_LeftRight_2", "0");
                    VariableManager.SetVariable("$Omron_gaze_UpDown_2", "0");

                    VariableManager.SetVariable("$Omron_user_id_2", 0);
                    VariableManager.SetVariable("$Omron_recognition_score_2", 0);
                    VariableManager.SetVariable("$Omron_Recognized_Name_2", "");
                    VariableManager.SetVariable("$Omron_Camera_Error_2", "");
                }


                // The three dictionaries are emptied and a full garbage collection runs on the
                // calling thread, so each successful command pays that cost.
                hand_dict.Clear();
                face_dict.Clear();
                body_dict.Clear();

                GC.Collect();
            }
            catch (Exception)
            {

                // The log text is the same for every failure, so the exception type is not
                // recorded.
                EZBManager.Log("Omron HVC-P -- There was an error communicating with the Omron Sensor.  Please check your settings.");
                VariableManager.SetVariable("$Omron_Camera_Error_2", "Error");
            }
        }



        /// <summary>
        /// Finds the name stored for a recognized user. The id is zero-padded to three digits to
        /// pick its folder: 7 gives "007", 42 gives "042", and 123 stays "123". An id of four or
        /// more digits leaves number empty. Any exception, such as a missing file, returns an empty
        /// string.
        /// </summary>
        public string stringGetRecognizedUserData(int UserID, string filepath)
        {
            try
            {
                string user = "";
                int numberofDigits = UserID.ToString().Length;
                string number = "";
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
                // For id 7 this is RegistData\007\Userinfo.dat under the plugin folder.
                filepath = filepath + @"\" + number + @"\" + @"Userinfo.dat";

                string line;

                foundID = false;
                int count = 0;
                // The file is read line by line as Windows-1252 text.
                using (StreamReader srFile = new StreamReader(filepath, Encoding.GetEncoding("windows-1252")))
                {
                    while ((line = srFile.ReadLine()) != null)
                    {
                        // NUL characters become spaces and then all spaces are removed, so padded
                        // fields compare as bare text; a stored name "A B" comes back as "AB".
                        line = line.Replace('\0', ' ');
                        line = line.Replace(" ", "");
                        // The id is matched in its unpadded form, for example "7" and not "007". A
                        // line matching the id sets count to 1, and the count++ below raises it to
                        // 2. The name is then the line right after the id line.
                        if (line == (int.Parse(number).ToString()))
                        {
                            foundID = true; count = 1;
                        }
                        else if (foundID && count == 2)
                        {
                            count = 2;
                            user = line;
                            break;
                        }
                        count++;

                    }

                }
                // This is empty when the id line is never found or is the last line of the file.
                return user;
            }
            catch (Exception)
            {
                return "";
            }
        }


        /// <summary>
        /// Public entry that parses a whole reply from position 0 and discards the end index.
        /// </summary>
        public Dictionary<string, object> parseJSONReply(string json)
        {
            int end;
            return ParseJSON(json, 0, out end);
        }


        /// <summary>
        /// A hand-written parser that reads one object starting at start and returns its members as
        /// a dictionary. Quoted strings go through DecodeString, while numbers, true, false and
        /// null stay as raw text with any surrounding spaces. Nested objects recurse, with end
        /// reporting the index of their closing brace so the loop resumes after it. Arrays become
        /// List&lt;object&gt;. A repeated key makes Dictionary.Add throw ArgumentException.
        /// </summary>
        private Dictionary<string, object> ParseJSON(string json, int start, out int end)
        {
            Dictionary<string, object> jsonNode = new Dictionary<string, object>();
            bool escaping = false;
            bool escaped = false;
            bool inString = false;
            string name = null;
            int index;
            StringBuilder sb = new StringBuilder();
            Dictionary<string, object> child = null;
            List<object> list = null;
            Regex regex = new Regex(@"\\u([0-9a-z]{4})", RegexOptions.IgnoreCase);
            int arrayCount = 0;
            for (int i = start; i < json.Length; i++)
            {
                char ch = json[i];
                // A backslash toggles escaping, so a pair of backslashes cancels out. While
                // escaping, the next character skips the quote and structure checks and is kept
                // with its backslash for DecodeString to unescape. For \" the backslash sets
                // escaping and escaped, the quote is appended, and escaped then clears escaping.
                if (ch == '\\') escaping = !escaping;
                if (!escaping)
                {
                    if (ch == '\"')
                    {
                        inString = !inString;
                        // A closing quote inside an array adds the string at once; outside an
                        // array, the text waits in sb for the following ',' or '}'.
                        if (!inString && list != null)
                        {
                            list.Add(DecodeString(regex, sb.ToString()));
                            sb.Length = 0;
                        }
                        continue;
                    }
                    if (!inString)
                    {
                        switch (ch)
                        {
                            case '{':
                                // At i == start the brace opens this object itself and is skipped.
                                // Any later brace opens a nested object, which is parsed
                                // recursively and stored in the current list or under the pending
                                // name.
                                if (i != start)
                                {
                                    child = ParseJSON(json, i, out index);
                                    if (list != null) list.Add(child);
                                    else
                                    {
                                        jsonNode.Add(name, child);
                                        name = null;
                                    }
                                    // index is the nested object's closing brace, and the loop's
                                    // i++ moves past it.
                                    i = index;
                                }
                                continue;
                            case '}':
                                // A pending key with no trailing comma is stored here; for
                                // example, {"n": 3} stores n as " 3".
                                end = i;
                                if (name != null)
                                {
                                    if (list != null) jsonNode.Add(name, list);
                                    else jsonNode.Add(name, DecodeString(regex, sb.ToString()));
                                }
                                return jsonNode;
                            case '[':
                                list = new List<object>();
                                continue;
                            case ']':
                                // An array reached with no pending key is named array0, array1 and
                                // so on, in order.
                                if (name == null)
                                {
                                    name = "array" + arrayCount;
                                    arrayCount++;
                                }
                                // A final unquoted element has no comma after it, so it is added
                                // here.
                                if (list != null && sb.Length > 0)
                                {
                                    list.Add(sb.ToString());
                                    sb.Length = 0;
                                }
                                jsonNode.Add(name, list);
                                list = null;
                                name = null;
                                continue;
                            case ',':
                                // Outside an array, a comma completes the pending key's value.
                                // Inside one, it completes an unquoted element, since quoted
                                // elements were already added at their closing quote.
                                if (list == null && name != null)
                                {
                                    jsonNode.Add(name, DecodeString(regex, sb.ToString()));
                                    name = null;
                                    sb.Length = 0;
                                }
                                if (list != null && sb.Length > 0)
                                {
                                    list.Add(sb.ToString());
                                    sb.Length = 0;
                                }
                                continue;
                            case ':':
                                // The text gathered since the last separator becomes the key, with
                                // spaces removed, so " face" after a comma becomes "face".
                                name = DecodeString(regex, sb.ToString());
                                name = name.Replace(" ", "");
                                sb.Length = 0;

                                continue;
                        }
                    }
                }
                // Every other character, including spaces and unquoted tokens, accumulates in sb.
                // The lines after this end an escape once its escaped character has been appended.
                sb.Append(ch);
                if (escaped) escaping = false;
                if (escaping)
                    escaped = true;
                else
                    escaped = false;
            }
            // Without a closing brace, the end index is the last character and any pending key is
            // dropped.
            end = json.Length - 1;
            return jsonNode;
        }

        private string DecodeString(Regex regex, string str)
        {
            return Regex.Unescape(regex.Replace(str, match => char.ConvertFromUtf32(int.Parse(match.Groups[1].Value, NumberStyles.HexNumber))));
        }


        private void Omron_HVC_P_Load(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Opens ConfigForm on _cf and replaces _cf with its GetConfig only when the dialog returns
        /// OK; cancelling keeps the earlier value. Any exception is logged with a message about the
        /// sensor not being detected.
        /// </summary>
        private void btnConfig_Click(object sender, EventArgs e)
        {
            try
            {
                using (ConfigForm cf = new ConfigForm(_cf))
                {
                    if (cf.ShowDialog() == DialogResult.OK)
                        _cf = cf.GetConfig;
                }

            }
            catch 
            {

                EZBManager.Log("Omron HVC-P -- There was an error communicating with the Omron Sensor, it is not detected.  Please check the camera.");
            }
        }
    }

}
