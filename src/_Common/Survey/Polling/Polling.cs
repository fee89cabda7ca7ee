/*
 * Takes one reading from an instrument over a serial port and exposes the parsed angles, distances
 * and rod readings. The constructor reads port, driver, mode and timeout settings from the
 * settings XML and builds the port and a Windows Forms timer. ObservePoint resets per-shot flags,
 * starts the timer and calls the driver's send method, which opens the port, sets WaitingForData
 * and writes the request. COM1_DataReceived passes reply lines to the driver's Received method,
 * which parses them into the shared fields and sets READY. timer_Tick ends the wait on READY or
 * timeout, closes the port and raises PollingFinishedEvent.
 */
using System;
using System.Xml;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.IO.Ports;
using System.Threading;
using _Common.Survey.Helpers;

namespace _Common.Survey.Polling
{
    //---------------------------------------------
    //Call this to raise an event for polling done.
    internal delegate void PollingFinishedDelegate();
    //---------------------------------------------

    internal class Polling
    {
        // Declare the polling finished event.
        //This code pattern is a little different than most -- for thread safety
        private PollingFinishedDelegate pollingFinished;
        /// <summary>
        /// Explicit add and remove accessors store handlers in the pollingFinished field, which
        /// timer_Tick tests and invokes directly. Because each accessor is marked Synchronized, it
        /// locks the Polling instance while a handler is combined or removed.
        /// </summary>
        internal event PollingFinishedDelegate PollingFinishedEvent
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { pollingFinished += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { pollingFinished -= value; }
        }
        //----------------------------------

        #region Local Variables
        private _Application App;
        /// <summary>
        /// Built once in InitializeComponents and reused for every shot. The port name comes from
        /// the settings XML, so it need not be COM1. Each driver's send method opens it.
        /// timer_Tick, Cancel or an error handler closes it.
        /// </summary>
        private SerialPort COM1;
        /// <summary>
        /// A Windows Forms timer, so Tick runs on the thread that pumps the form's messages and not
        /// on the serial port's event thread. That is what lets timer_Tick raise the finished event
        /// away from the DataReceived thread.
        /// </summary>
        private System.Windows.Forms.Timer timer;
        /// <summary>
        /// The angle parts are written only by the parse methods. ObservePoint does not clear them,
        /// so values from an earlier shot remain until a later parse assigns new ones.
        /// </summary>
        private int H_Min = 0;
        private double H_Sec = 0;
        private int V_Deg = 0;
        private int V_Min = 0;
        private double V_Sec = 0;
        /// <summary>
        /// Rod readings, set only by LeicaNA_GSI_CalculateValues. The _M copies below are filled
        /// there only when the project units are METRIC, and otherwise keep their earlier values,
        /// starting at 0.
        /// </summary>
        private double Upper_Hair = 0;
        private double Middle_Hair = 0;
        private double Lower_Hair = 0;
        private double Upper_Hair_M = 0;
        private double Middle_Hair_M = 0;
        private double Lower_Hair_M = 0;
        /// <summary>
        /// True when the mode passed to ObservePoint contains D. The drivers use it to choose
        /// between the angle-only and the angle-and-distance request and parser. Validators then
        /// also require a slope distance other than 0.
        /// </summary>
        private bool EDM = false;
        /// <summary>
        /// The validator's verdict on the last accepted reply line. ObservePoint resets it to
        /// false, and it is exposed as ValuesReady.
        /// </summary>
        private bool Shot_Successful = false;
        /// <summary>
        /// Set by each driver's send method, and by TakeLevelReading, once the port is open.
        /// COM1_DataReceived drops all input while it is false. timer_Tick clears it when the wait
        /// ends, so late replies are ignored.
        /// </summary>
        private bool WaitingForData = false;
        /// <summary>
        /// Read only by LeicaNA_GSIReceived. It is false until the level answers the first request
        /// with a line starting with ?, after which the reading request is sent. The other send
        /// methods also reset it.
        /// </summary>
        private bool ClearToMeasure = false;
        /// <summary>
        /// Set by a Received method on the serial event thread once a non-acknowledgement line has
        /// been validated. From then on COM1_DataReceived ignores input, and the next timer tick on
        /// the UI thread ends the wait.
        /// </summary>
        private bool READY = false;
        /// <summary>
        /// Ticks since the shot started. TopconGTSReceived resets it to 0 whenever it handles a
        /// line, so for that driver the timeout restarts with each reply. The other drivers let it
        /// run from ObservePoint.
        /// </summary>
        private int TIMEOUT_COUNT = 0;
        /// <summary>
        /// Mono never raises SerialPort.DataReceived, so there timer_Tick hands pending input to
        /// COM1_DataReceived with these arguments. Their constructor is internal.
        /// </summary>
        private static readonly SerialDataReceivedEventArgs CharsArgs = (SerialDataReceivedEventArgs)Activator.CreateInstance(typeof(SerialDataReceivedEventArgs), System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic, null, new object[] { SerialData.Chars }, null);
        #endregion

        #region Suported Variables
        /// <summary>
        /// The last trimmed reply line handed to a validator. ObservePoint clears it, TopconGTS
        /// clears it before the measure command, and TakeLevelReading clears it before the reading
        /// request. Acknowledgement lines are never stored here.
        /// </summary>
        internal string ReceiveString = "";
        /// <summary>
        /// H_Deg and the distance fields start at -1, and the other angle parts start at 0. They
        /// keep these starting values until a parse assigns them.
        /// </summary>
        private int H_Deg = -1;
        private double Slope_Distance = -1;
        private double Horizontal_Distance = -1;
        private double Vertical_Distance = -1;
        private double Slope_Distance_M = -1;
        private double Horizontal_Distance_M = -1;
        private double Vertical_Distance_M = -1;
        /// <summary>
        /// Exposed as StatusMessage. Only failure paths and the unknown-driver branches write it,
        /// and ObservePoint does not reset it.
        /// </summary>
        private string Error_Msg = "";
        /// <summary>
        /// Read from the CommParameters driver attribute. It selects the branch in ObservePoint,
        /// COM1_DataReceived, timer_Tick, Polling_TIMEOUT_COUNTER and InitializeComponents. It must
        /// match a case label exactly, including case.
        /// </summary>
        private string Driver = "";
        /// <summary>
        /// Starts true and is set false only by InitializeComponents and ObservePoint. It becomes
        /// true again through Cancel, a timeout, a port error in a send method, or a failed
        /// initialization.
        /// </summary>
        private bool CANCELLED = true;
        /// <summary>
        /// A count of timer ticks. ObservePoint sets the interval to 1000 ms, so the default of 10
        /// ends an unanswered shot about ten seconds after it starts.
        /// </summary>
        private int Timeout_Delay = 10;
        /// <summary>
        /// The lower-cased measurement_mode attribute. Only TopconGTS reads it: it sends the coarse
        /// distance request when this equals coarse and the fine one for any other value.
        /// </summary>
        private string Measure_Mode = "";
        #endregion

        #region PInvokes
        [DllImport("coredll.dll")]
        internal static extern int PlaySound(string szSound,
                                             System.IntPtr hModule, int flags);
        #endregion



        //==================================================================================
        internal Polling(_Application app)
        {
            // All setup happens in InitializeComponents. If setup fails the object is still
            // constructed, with Cancelled true and StatusMessage set to Driver Not Set.
            App = app;

            //Initialize all Components
            InitializeComponents();


        }


        #region Exposed Propertys
        //==================================================================================
        public int HDeg
        {
            get
            {
                return H_Deg;
            }
        }

        //==================================================================================
        public int HMin
        {
            get
            {
                return H_Min;
            }
        }

        //==================================================================================
        public double HSec
        {
            get
            {
                return H_Sec;
            }
        }

        //==================================================================================
        public int VDeg
        {
            get
            {
                return V_Deg;
            }
        }

        //==================================================================================
        public int VMin
        {
            get
            {
                return V_Min;
            }
        }

        //==================================================================================
        public double VSec
        {
            get
            {
                return V_Sec;
            }
        }

        //==================================================================================
        public double SD
        {
            get
            {
                // Holds the slope distance from the last distance parse. TopconGTS_ParseHVD,
                // LeicaTPS_GSI_ParseHVD and SOKKIA_SET_Series_ParseHVD store the instrument value
                // here and derive the others from it. LeicaTPS_GeoCom_ParseHVD stores the metric
                // value first and derives this one from it.
                return Slope_Distance;
            }
        }

        //==================================================================================
        public double HD
        {
            get
            {
                return Horizontal_Distance;
            }
        }

        //==================================================================================
        public double VD
        {
            get
            {
                return Vertical_Distance;
            }
        }

        //==================================================================================
        public double SD_M
        {
            get
            {
                return Slope_Distance_M;
            }
        }

        //==================================================================================
        public double HD_M
        {
            get
            {
                return Horizontal_Distance_M;
            }
        }

        //==================================================================================
        public double VD_M
        {
            get
            {
                return Vertical_Distance_M;
            }
        }

        //==================================================================================
        public double UH
        {
            get
            {
                return Upper_Hair;
            }
        }

        //==================================================================================
        public double XH
        {
            get
            {
                return Middle_Hair;
            }
        }

        //==================================================================================
        public double LH
        {
            get
            {
                return Lower_Hair;
            }
        }

        //==================================================================================
        public double UH_M
        {
            get
            {
                return Upper_Hair_M;
            }
        }

        //==================================================================================
        public double XH_M
        {
            get
            {
                return Middle_Hair_M;
            }
        }

        //==================================================================================
        public double LH_M
        {
            get
            {
                return Lower_Hair_M;
            }
        }

        //==================================================================================
        public bool ValuesReady
        {
            get
            {
                // True only after a validator accepted the reading. It stays false after a
                // timeout, a cancel or a failed parse, even though the numeric properties may then
                // still hold values from an earlier shot.
                return Shot_Successful;
            }
        }

        //==================================================================================
        public string StatusMessage
        {
            get
            {
                return Error_Msg;
            }
        }

        //==================================================================================
        public bool Cancelled
        {
            get { return CANCELLED; }
            // Setting this only changes the flag. It neither stops the timer nor closes the port;
            // Cancel does both.
            set { CANCELLED = value; }
        }

        #endregion


        #region Functions
        //-------------------
        //Observe a Point
        //-------------------
        public void ObservePoint(string mode)
        {
            //Set timer values
            timer.Interval = 1000;
            // The timer starts before the request is sent, so the timeout also covers opening the
            // port and any pause inside the send method. A send method that fails disables the
            // timer again.
            timer.Enabled = true;
            // Only per-shot state is reset here. Angle and distance fields are left alone and are
            // overwritten only by a later successful parse.
            TIMEOUT_COUNT = 0;
            READY = false;
            Shot_Successful = false;
            Cancelled = false;
            ReceiveString = "";

            //Determine and Send Take Shot Command
            if (mode.IndexOf("D") > -1)
                EDM = true;
            else
                EDM = false;


            // The mode is tested for an upper-case D anywhere in it: HVD selects distance and hv
            // does not. LeicaNA_GSI takes no flag because its request does not depend on EDM. An
            // unknown Driver only sets the message here, and since the timer is already running,
            // the shot later ends through the timeout branch of timer_Tick.
            switch (Driver)
            {
                case "TopconGTS":
                    TopconGTS(EDM);
                    break;

                case "LeicaTPS_GeoCom":
                    LeicaTPS_GeoCom(EDM);
                    break;

                case "LeicaTPS_GSI":
                    LeicaTPS_GSI(EDM);
                    break;

                case "LeicaNA_GSI":
                    LeicaNA_GSI();
                    break;

                case "SOKKIA_SET_Series":
                    SOKKIA_SET_Series(EDM);
                    break;

                default:
                    Error_Msg = "Driver does not exist.";
                    break;
            }
        }

        //-------------------
        //Cancel comonent
        //-------------------
        public void Cancel()
        {
            // Errors from Close are swallowed, so a failing close still leaves Cancelled set and
            // the timer stopped.
            if (COM1.IsOpen)
            {
                try
                {
                    COM1.Close();
                }
                catch 
                { 
                }
            }
            Cancelled = true;
            // The shot's wait ends here, so no timeout follows and no finished event is raised.
            timer.Enabled = false;
        }
        #endregion


        //---------------------------------
        // Component Component Definitions
        //---------------------------------
        private void InitializeComponents()
        {
            //Initialize COM port
            string xpath = "/EFBMetaData/HandheldForms/Calibration/";
            // The XPath selects the Model element named App.TS_Model inside the Make element named
            // App.TS_Make. For example, make A and model B give
            // /EFBMetaData/HandheldForms/Calibration/Make[@name='A']/Model[@name='B'].
            xpath += "Make[@name='" + App.TS_Make + "']/Model[@name='" + App.TS_Model + "']";
            // function names the step now running. Each step updates it so the catch block can log
            // where setup failed; the other methods in this class use the same pattern.
            string function = "Get COM Params.";
            try
            {
                //Set default values
                Cancelled = false;
                // Defaults are set before anything is read, so they stay in place when an
                // attribute is empty or a later read throws.
                Timeout_Delay = 10;
                Measure_Mode = "coarse";
                App.PollingLog_ProcessingWaypoint("Polling", "InitializeComponents", function);
                //Get node to read
                function = "Get driver params node.";
                // When no element matches, driver_node is null and the helper's results decide
                // what follows. A missing or non-numeric baud rate or data bits value makes
                // int.Parse throw into the catch below.
                XmlNode driver_node = App.Settings_XML.SelectSingleNode(xpath);
                //Get measurement mode
                Measure_Mode = XmlHelper.GetAttributeValue(driver_node, "measurement_mode").ToLower();
                // Example: a measurement_mode of Fine is stored as fine, and an empty attribute
                // falls back to coarse.
                if (Measure_Mode == "")
                    Measure_Mode = "coarse";
                //Get Timeout Delay
                string timeout_delay = XmlHelper.GetAttributeValue(driver_node, "timeout_delay");
                // An empty attribute keeps the default of 10 set above, and a value that fails to
                // parse is reset to 10. For example, timeout_delay 15 gives 15 ticks and abc gives
                // 10.
                if ((timeout_delay != "") && (!App.FormatMethods.IntTryParse(timeout_delay, out Timeout_Delay)))
                    Timeout_Delay = 10;


                //Get port settings
                function = "Get COM port name.";
                // Port attributes come from the CommParameters child of the model element. An
                // empty port_name falls back to COM1.
                string port_name = XmlHelper.GetAttributeValue(driver_node, "./CommParameters", "port_name");
                if (port_name == "")
                    port_name = "COM1";

                function = "Get baud rate.";
                // Baud rate and data bits have no fallback. int.Parse throws on a missing or
                // non-numeric value, and setup is abandoned in the catch.
                int baudrate = int.Parse(XmlHelper.GetAttributeValue(driver_node, "./CommParameters", "baudrate"));
                function = "Get data bits.";
                int databits = int.Parse(XmlHelper.GetAttributeValue(driver_node, "./CommParameters", "databits"));
                function = "Get stop bits.";
                string stopbits = XmlHelper.GetAttributeValue(driver_node, "./CommParameters", "stopbits");
                function = "Get parity value.";
                string parity = XmlHelper.GetAttributeValue(driver_node, "./CommParameters", "parity");
                function = "Get driver name.";
                Driver = XmlHelper.GetAttributeValue(driver_node, "./CommParameters", "driver");
                App.PollingLog_ProcessingWaypoint("Polling", "InitializeComponents", port_name);

                //Update Comport
                function = "Instantiate COM object.";
                // The port is only configured here. A driver's send method opens it for each shot.
                COM1 = new SerialPort(port_name);
                COM1.BaudRate = baudrate;
                COM1.DataBits = databits;
                COM1.Parity = GetParitySetting(parity);
                COM1.StopBits = GetStopBitsSetting(stopbits);
                // ReadTimeout limits each ReadLine in the Received methods. A line not completed
                // within 5 seconds throws TimeoutException, which their catch blocks log before
                // resetting the instrument and closing the port.
                COM1.ReadTimeout = 5000;
                COM1.WriteTimeout = 5000;

                // TopconGTS replies end with ETX, so ReadLine is set to split on that character.
                // The other drivers keep SerialPort's default NewLine, a line feed, and Trim later
                // removes the CR left before it.
                switch (Driver)
                {
                    case "TopconGTS":
                        COM1.NewLine = "\u0003";
                        break;

                    default:
                        break;
                }

                // The handler is attached once for the object's lifetime and stays attached while
                // the port is closed and reopened between shots. Mono never raises this event, and
                // timer_Tick makes up for that.
                COM1.DataReceived += new SerialDataReceivedEventHandler(COM1_DataReceived);
            }
            catch (Exception ex)
            {
                // A failure anywhere above logs the step, shows the message and returns before the
                // timer is created, so the timer field stays null after a failed setup.
                App.PollingLog_AddExceptionLog(ex.StackTrace, ex.Message, "Polling", "InitializeComponents", function);
                MessageBox.Show(ex.Message);
                Error_Msg = "Driver Not Set.";
                Cancelled = true;
                return;
            }

            //Initialize COM timer
            timer = new System.Windows.Forms.Timer();
            // A placeholder. ObservePoint sets 1000 ms before enabling the timer, and nothing
            // enables it here.
            timer.Interval = 1;
            timer.Tick += new EventHandler(timer_Tick);
        }


        //-------------------------------
        //  Polling Support Functions
        //-------------------------------
        private void timer_Tick(Object sender, EventArgs e)
        {
            // Runs on the UI thread at each tick while a shot is pending. It first drains input
            // under Mono, then counts the tick, then ends the wait if a reading is ready or the
            // count has reached Timeout_Delay.
            string function = "Clean-up timer tick.";
            try
            {
                // Under Mono the pending input is read here, a line per call, on the UI thread.
                while (Type.GetType("Mono.Runtime") != null && COM1.IsOpen && WaitingForData && !READY && COM1.BytesToRead > 0)
                    COM1_DataReceived(COM1, CharsArgs);
                //Cancel recieved from form, or ready for processing
                Polling_TIMEOUT_COUNTER();
                // The count is logged after it has been incremented, so the first tick logs 1.
                function = "Timer Tick: " + TIMEOUT_COUNT.ToString() + " READY = " + READY.ToString();
                App.PollingLog_ProcessingWaypoint("Polling", "timer_Tick", function);

                // Example with Timeout_Delay 10 and no reply: ticks 1 to 9 only count, and tick 10
                // takes the timeout branch. A Timeout_Delay of 0 or less times out on the first
                // tick.
                if (READY || TIMEOUT_COUNT >= Timeout_Delay)
                {
                    //Check if timed out
                    if (TIMEOUT_COUNT >= Timeout_Delay)
                    {
                        // CANCELLED is written directly rather than through the property.
                        // Error_Msg is overwritten again by the default case below when Driver has
                        // no reset branch.
                        CANCELLED = true;
                        Error_Msg = "Shot Timed Out!";
                        App.PollingLog_ProcessingWaypoint("Polling", "timer_Tick", Error_Msg);

                        //Unset distance measurement
                        switch (Driver)
                        {
                            // The reset methods write to the port, so they run before the port is
                            // closed further down. Any write error is handled inside them.
                            case "TopconGTS":
                                TopconGTS_ResetGun();
                                break;

                            case "LeicaTPS_GeoCom":
                                LeicaTPS_GeoCom_ResetGun();
                                break;

                            case "LeicaTPS_GSI":
                                LeicaTPS_GSI_ResetGun();
                                break;

                            case "LeicaNA_GSI":
                                LeicaNA_GSI_ResetGun();
                                break;

                            case "SOKKIA_SET_Series":
                                SOKKIA_SET_Series_ResetGun();
                                break;

                            default:
                                Error_Msg = "Driver Cancel Command Undefined.";
                                break;
                        }
                        //Do beeps 
                        Polling_Beep();
                    }
                    function = "Turn off timer.";
                    // The timer is stopped and WaitingForData cleared before the port closes. Any
                    // data still arriving is then dropped by COM1_DataReceived, and no further
                    // ticks occur until the next ObservePoint.
                    timer.Enabled = false;
                    function = "Cancel Data Wait Flag.";
                    WaitingForData = false;
                    // Both the ready path and the timeout path close the port, so each shot
                    // reopens it in the driver's send method.
                    if (COM1.IsOpen)
                    {
                        function = "Close COM1 port.";
                        COM1.Close();
                    }

                    //Run this method from the form so it will
                    //read the docs in a different thread than
                    //the one the event was raised on.
                    //The solution to the "operation not valid 
                    //due to multithreading.
                    function = "Verify PollingFinishedEvent is set.";
                    // Handlers run on the timer's thread after the wait has fully ended: the timer
                    // is off, WaitingForData is false and the port is closed.
                    if (pollingFinished != null)
                    {
                        function = "Raise PollingFinishedEvent.";
                        pollingFinished(); // Raise the event.
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged under the driver name and not rethrown. A failure before
                // the timer is disabled leaves it running, so the next tick goes through the same
                // steps again.
                App.PollingLog_AddExceptionLog(ex.StackTrace, ex.Message, Driver, "timer_Tick", function);
            }
        }

        private void COM1_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            // The serial port raises DataReceived on a worker thread whenever bytes arrive (under
            // Mono, which never raises it, timer_Tick calls this on the UI thread instead). Data
            // that arrives before a shot has been requested, or after a reading has been accepted,
            // is ignored here.
            if (!WaitingForData)
                return; //There is nothing to do!
            if (READY)
                return; //No reason to invoke if already ready

            // Each Received method reads a single line with ReadLine. Any other complete lines
            // already buffered are read only on a later call, through another DataReceived event
            // or the Mono loop in timer_Tick.
            switch (Driver)
            {
                case "TopconGTS":
                    TopconGTSReceived(e);
                    break;

                case "LeicaTPS_GeoCom":
                    LeicaTPS_GeoComReceived(e);
                    break;

                case "LeicaTPS_GSI":
                    LeicaTPS_GSIReceived(e);
                    break;

                case "LeicaNA_GSI":
                    LeicaNA_GSIReceived(e);
                    break;

                case "SOKKIA_SET_Series":
                    SOKKIA_SET_SeriesReceived(e);
                    break;

                default:
                    Error_Msg = "Model Driver Undefined.";
                    break;
            }
            // The beep sounds for every line handled, including acknowledgements, unparsable
            // replies and lines for an unknown driver. It plays on the serial event thread.
            Polling_Beep();
        }

        private void Polling_TIMEOUT_COUNTER()
        {
            // Every tick advances the count, so Timeout_Delay is measured in timer ticks for
            // known and unknown drivers alike.
            switch (Driver)
            {
                case "TopconGTS":
                    TIMEOUT_COUNT++;
                    break;

                case "LeicaTPS_GeoCom":
                    TIMEOUT_COUNT++;
                    break;

                case "LeicaTPS_GSI":
                    TIMEOUT_COUNT++;
                    break;

                case "LeicaNA_GSI":
                    TIMEOUT_COUNT++;
                    break;

                case "SOKKIA_SET_Series":
                    TIMEOUT_COUNT++;
                    break;

                default:
                    TIMEOUT_COUNT++;
                    // For an unknown Driver the message is written again on every tick, alongside
                    // the count.
                    Error_Msg = "Driver Cancel Command Undefined.";
                    break;
            }
        }

        /// <summary>
        /// Matches the parity attribute ignoring case; for example odd gives Parity.Odd. An empty
        /// or unrecognised name gives Parity.None.
        /// </summary>
        private Parity GetParitySetting(string parity_name)
        {
            Parity stopbits;
            switch (parity_name.ToUpper())
            {
                case "EVEN":
                    stopbits = Parity.Even;
                    break;

                case "MARK":
                    stopbits = Parity.Mark;
                    break;

                case "ODD":
                    stopbits = Parity.Odd;
                    break;

                case "SPACE":
                    stopbits = Parity.Space;
                    break;

                default:
                    stopbits = Parity.None;
                    break;
            }
            return stopbits;
        }

        /// <summary>
        /// Matches the stop bits attribute ignoring case: one, onepointfive and two map to their
        /// StopBits members. Anything else, including an empty attribute, gives StopBits.None.
        /// </summary>
        private StopBits GetStopBitsSetting(string stopbits_name)
        {
            StopBits stopbits;
            switch (stopbits_name.ToUpper())
            {
                case "ONE":
                    stopbits = StopBits.One;
                    break;

                case "ONEPOINTFIVE":
                    stopbits = StopBits.OnePointFive;
                    break;

                case "TWO":
                    stopbits = StopBits.Two;
                    break;

                default:
                    stopbits = StopBits.None;
                    break;
            }
            return stopbits;
        }

        /// <summary>
        /// Console.Beep runs on the thread that calls this: the serial event thread from
        /// COM1_DataReceived, or the UI thread on a timeout in timer_Tick.
        /// </summary>
        private void Polling_Beep()
        {
            Console.Beep();
        }


        #region Topcon Functions

        private void TopconGTS(bool distance)
        {
            // Opens the port if needed and sends two commands: first the mode command chosen by
            // distance and Measure_Mode, then, after a 500 ms pause, the measure command. On any
            // failure it logs the step, resets the instrument if the port is open, closes the
            // port, marks the shot cancelled and stops the timer, so no finished event is raised.
            string function = "Initiate Polling.";
            try
            {
                App.PollingLog_ProcessingWaypoint("TopconGTS", "TopconGTS", function);
                function = "Check that COM1 is open.";
                if (!COM1.IsOpen)
                {
                    function = "Open COM1.";
                    COM1.Open();
                }


                //Send start command
                function = "Set polling mode (Angle or Distance.}";
                string cmd_str = "Z10091\\003\\013\\010"; //Angles only.
                //Send start command
                if (distance)
                {
                    // Example: distance true with Measure_Mode coarse sends the Z33090 string; any
                    // other mode, such as fine, sends Z35092. With distance false the angles-only
                    // string is kept.
                    if (Measure_Mode == "coarse")
                        cmd_str = "Z33090\\003\\013\\010"; //Angles and Slope Distance
                    else
                        cmd_str = "Z35092\\003\\013\\010"; //Angles and Electronic Fine Distance
                }
                // WaitingForData is set before the first write, so the reply to the mode command
                // is already handled. TopconGTSReceived ignores lines shorter than 20 characters,
                // and that covers this reply.
                WaitingForData = true;
                byte[] out_data = App.FormatMethods.ConvertStringToByteArray(cmd_str);
                function = "Send measurement mode.";
                App.PollingLog_AddSendCommandLog("TopconGTS", "TopconGTS", function, cmd_str);
                COM1.Write(out_data, 0, out_data.Length);
                function = "Pause 500 milliseconds.";
                // Thread.Sleep blocks the calling thread. When ObservePoint runs on the UI thread,
                // timer ticks are delayed until the pause ends.
                Thread.Sleep(500); //Give it a half a second to process


                //Now send measure command
                ReceiveString = "";
                out_data = App.FormatMethods.ConvertStringToByteArray("C067\\003\\013\\010"); 
                function = "Initiate measurement reading.";
                App.PollingLog_AddSendCommandLog("TopconGTS", "TopconGTS", function, "C067\\003\\013\\010");
                COM1.Write(out_data, 0, out_data.Length);

                App.PollingLog_ProcessingWaypoint("TopconGTS", "TopconGTS", "Complete");
            }
            catch (Exception ex)
            {
                App.PollingLog_AddExceptionLog(ex.StackTrace, ex.Message, "TopconGTS", "TopconGTS", function);
                // A reset is tried only while the port is still open. Close errors are swallowed
                // so the state updates below still run.
                if (COM1.IsOpen)
                {
                    //Reset Gun
                    TopconGTS_ResetGun();
                    //Close COM
                    try
                    {
                        COM1.Close();
                    }
                    catch
                    {
                    }
                }

                Cancelled = true;
                Error_Msg = "COM Port Error.";
                timer.Enabled = false;
            }
        }

        private void TopconGTSReceived(SerialDataReceivedEventArgs e)
        {
            // Runs on the serial event thread, or on the UI thread under Mono. Each call restarts
            // the timeout count, even for lines it then ignores.
            string function = "Start Receive";
            string unclean = "";
            TIMEOUT_COUNT = 0;//Valid
            try
            {
                // Only Chars events are read and Eof events are skipped. CharsArgs carries Chars,
                // so the Mono path enters this branch.
                if (e.EventType == SerialData.Chars)
                {
                    App.PollingLog_ProcessingWaypoint("TopconGTS", "TopconGTSReceived", function);
                    //[CR][LF]{ETX} are appended.
                    string str_value = COM1.ReadLine();
                    function = "Clean string.";
                    // Trim removes surrounding whitespace, including CR and LF. The second Trim
                    // also strips any ETX left at either end, so the checks below see only the
                    // reply text.
                    str_value = str_value.Trim();
                    str_value = str_value.Trim(new char[] { (char)3, '\n', '\r' });
                    unclean = str_value; //Save unclean value

                    //Check if Response or Reading
                    App.PollingLog_AddReceiveLog("TopconGTS", "TopconGTSReceived", function, unclean);
                    // Lines under 20 characters are never treated as readings. The four-character
                    // acknowledgement (ACK followed by 006) and any other short reply are only
                    // logged, and the shot keeps waiting.
                    if (str_value.Length < 20)
                    {
                        function = "Check for ACK.";
                        if ((str_value.Length == 4) && ((int)str_value[0] == 6) && (str_value.Substring(1, 3) == "006"))
                        {
                            App.PollingLog_ProcessingWaypoint("TopconGTS", "TopconGTSReceived", "ACK Recieved");
                            return; //Its a good response -- wait for actual data.
                        }
                        else
                        {
                            App.PollingLog_ProcessingWaypoint("TopconGTS", "TopconGTSReceived", "Unrecognized Response");
                            return; //Don't know what the response is, log to file.
                        }
                    }
                    function = "Assign ReceiveString.";
                    // The line is stored before the instrument is reset and the line validated, so
                    // ReceiveString keeps it even if validation fails.
                    this.ReceiveString = str_value; //This has to be here
                    //Unset distance measurement
                    TopconGTS_ResetGun();

                    //Validate input string
                    function = "Validate string.";
                    App.PollingLog_ProcessingWaypoint("TopconGTS", "TopconGTSReceived", function);
                    // Shot_Successful records whether parsing succeeded, but READY is set either
                    // way. A bad reading therefore also ends the wait, and timer_Tick raises the
                    // finished event with ValuesReady false.
                    Shot_Successful = TopconGTS_ValidateStr(str_value);
                    READY = true;
                    function = "Success.";
                    App.PollingLog_ProcessingWaypoint("TopconGTS", "TopconGTSReceived", function);
                }
            }
            catch (Exception ex)
            {
                // A read timeout or parsing exception lands here. The instrument is sent stop and
                // standby commands, then reset again, and the port is closed. READY stays false,
                // so the shot ends only when the timer reaches Timeout_Delay.
                App.PollingLog_AddExceptionLog(ex.StackTrace, ex.Message, "TopconGTS", "TopconGTSReceived", function);

                //Stop the gun from slewing
                //Stop Continuous Slew
                try
                {
                    // Errors in this attempt are ignored, so the close below is still reached.
                    byte[] out_data = App.FormatMethods.ConvertStringToByteArray("N078\\003\\013\\010");
                    function = "Send Stop command 1.";
                    App.PollingLog_AddSendCommandLog("TopconGTS", "TopconGTSReceived", function, "N078\\003\\013\\010");
                    COM1.Write(out_data, 0, out_data.Length);
                    //Reset gun to HV Mode
                    out_data = App.FormatMethods.ConvertStringToByteArray("Z10091\\003\\013\\010");
                    function = "Send HV standby command.";
                    App.PollingLog_AddSendCommandLog("TopconGTS", "TopconGTSReceived", function, "Z10091\\003\\013\\010");
                    COM1.Write(out_data, 0, out_data.Length);
                }
                catch
                {
                }

                if (COM1.IsOpen)
                {
                    //Reset Gun
                    TopconGTS_ResetGun();
                    //Close COM
                    try
                    {
                        COM1.Close();
                    }
                    catch
                    {
                    }
                }
            }
        }

        private void TopconGTS_ResetGun()
        {
            // Sends the stop string three times, waits 25 ms, then sends the standby string. It
            // runs after each accepted reading, on timeout and from the error handlers. If a write
            // fails, it tries one more stop and standby write, then closes the port and ignores
            // any further error.
            string function = "";
            try
            {
                //Build stop string
                function = "Build stop string.";
                byte[] out_data = App.FormatMethods.ConvertStringToByteArray("N078\\003\\013\\010");
                //Send stop command three times.
                function = "Send Stop command 1.";
                App.PollingLog_AddSendCommandLog("TopconGTS", "TopconGTS_ResetGun", function, "N078\\003\\013\\010");
                COM1.Write(out_data, 0, out_data.Length);
                function = "Send Stop command 2.";
                App.PollingLog_AddSendCommandLog("TopconGTS", "TopconGTS_ResetGun", function, "N078\\003\\013\\010");
                COM1.Write(out_data, 0, out_data.Length);
                function = "Send Stop command 3.";
                App.PollingLog_AddSendCommandLog("TopconGTS", "TopconGTS_ResetGun", function, "N078\\003\\013\\010");
                COM1.Write(out_data, 0, out_data.Length);
                //Pause
                function = "Pause 25 milliseconds."; 
                // The 25 ms pause blocks whichever thread called the reset: the serial event
                // thread after a reading, or the UI thread on a timeout.
                Thread.Sleep(25); //Give it 25 milliseconds to process
                //Reset gun to HV Mode
                //Send start command
                out_data = App.FormatMethods.ConvertStringToByteArray("Z10091\\003\\013\\010");
                function = "Send HV standby command.";
                App.PollingLog_AddSendCommandLog("TopconGTS", "TopconGTS_ResetGun", function, "Z10091\\003\\013\\010");
                COM1.Write(out_data, 0, out_data.Length);
            }
            catch (Exception ex)
            {
                App.PollingLog_AddExceptionLog(ex.StackTrace, ex.Message, "TopconGTS", "TopconGTS_ResetGun", function);
                //Stop Continuous Slew
                try
                {
                    byte[] out_data = App.FormatMethods.ConvertStringToByteArray("N078\\003\\013\\010");
                    function = "Send Stop command 1.";
                    App.PollingLog_AddSendCommandLog("TopconGTS", "TopconGTS_ResetGun", function, "N078\\003\\013\\010");
                    COM1.Write(out_data, 0, out_data.Length);
                    //Reset gun to HV Mode
                    out_data = App.FormatMethods.ConvertStringToByteArray("Z10091\\003\\013\\010");
                    function = "Send HV standby command.";
                    App.PollingLog_AddSendCommandLog("TopconGTS", "TopconGTS_ResetGun", function, "Z10091\\003\\013\\010");
                    COM1.Write(out_data, 0, out_data.Length);
                }
                catch
                {
                }

                if (COM1.IsOpen)
                {
                    //Close COM
                    try
                    {
                        COM1.Close();
                    }
                    catch
                    {
                    }
                }
            }
        }


        private bool TopconGTS_ValidateStr(string received_string)
        {
            // Cuts the line so it starts at the first ?, or at the first < when there is no ?. A ?
            // wins even if a < comes earlier: for example x<12?ab becomes ?ab. The result is then
            // parsed, and a distance shot also needs SD other than 0.
            bool return_value = false;
            App.PollingLog_ProcessingWaypoint("TopconGTS", "TopconGTS_ValidateStr", "Parse string for ? and <.");
            //Find ? or < which starts the return message
            int temp_pos1 = received_string.IndexOf('?');
            int temp_pos2 = received_string.IndexOf('<');
            if ((temp_pos1 < 0) && (temp_pos2 < 0))
            {
                Error_Msg = "ERROR: Bad Data!";
                App.PollingLog_ProcessingWaypoint("TopconGTS", "TopconGTS_ValidateStr", Error_Msg);
                return false; //No valid data
            }
            //Determine which exists, in case both exist.
            if (temp_pos1 < 0)
            {
                received_string = received_string.Substring(temp_pos2);
            }
            else
            {
                received_string = received_string.Substring(temp_pos1);
            }


            //Check Paramter
            if (TopconGTS_ValidateBCC(received_string))
            {
                //Parse into global
                if (TopconGTS_Parse(received_string))
                {
                    //Do final Validation
                    if (EDM)
                    {
                        if (SD == 0)
                        {
                            Error_Msg = "ERROR: Distance!";
                            App.PollingLog_ProcessingWaypoint("TopconGTS", "TopconGTS_ValidateStr", Error_Msg);
                        }
                        else
                            return_value = true;
                    }
                    else//Good to go.
                        return_value = true;
                }
            }
            else
                Error_Msg = "BCC ERROR!";
            App.PollingLog_ProcessingWaypoint("TopconGTS", "TopconGTS_ValidateStr", "Return " + return_value.ToString());
            return return_value;
        }

        private bool TopconGTS_ValidateBCC(string in_val)
        {
            App.PollingLog_ProcessingWaypoint("TopconGTS", "TopconGTS_ValidateBCC", "Return true.");
            return true; //just give it a chance of working
        }

        private bool TopconGTS_Parse(string received_string)
        {
            // A distance shot needs an f in the text, and every reading needs a d. Only the part
            // before the first d is passed on, and its first character, ? or <, picks the
            // angles-and-distance parser or the angles-only parser.
            string rec = "";
            App.PollingLog_ProcessingWaypoint("TopconGTS", "TopconGTS_Parse", "Start Parse.");

            if (EDM)
            {
                //Find feet marker f
                int temp_pos1 = received_string.IndexOf('f');
                if (temp_pos1 < 0)
                {
                    Error_Msg = "Topcon in Feet?";
                    App.PollingLog_ProcessingWaypoint("TopconGTS", "TopconGTS_ValidateStr", Error_Msg + "  The letter f not found.");
                    return false;
                }
            }
            //Find d degree marker
            int temp_pos2 = received_string.IndexOf('d');
            if (temp_pos2 < 0)
            {
                Error_Msg = "Topcon in DMS?";
                App.PollingLog_ProcessingWaypoint("TopconGTS", "TopconGTS_ValidateStr", Error_Msg + "  The letter d not found.");
                return false;
            }
            // The string starts with ? or < as cut by TopconGTS_ValidateStr, so d cannot be at
            // position 0 and the prefix always holds one of those two characters.
            if (temp_pos2 > 0)
            {
                //Strip off Message preface
                rec = received_string.Substring(0, temp_pos2); //temp_pos2 is exclusive index
                if (rec.StartsWith("?"))
                {
                    if (!TopconGTS_ParseHVD(rec))
                    {
                        return false;
                    }
                }
                else if (rec.StartsWith("<"))
                {
                    if (!TopconGTS_ParseHV(rec))
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        private bool TopconGTS_ParseHVD(string data_string)
        {
            double sd = 0;
            int v_deg = 0;
            int v_min = 0;
            double v_sec = 0;
            int h_deg = 0;
            int h_min = 0;
            double h_sec = 0;
            App.PollingLog_ProcessingWaypoint("TopconGTS", "TopconGTS_ParseHVD", "Start HVD Parse.");
            try
            {
                //Strip off preface
                data_string = data_string.Substring(2);
                //Find feet marker - f
                int end_pos1 = data_string.IndexOf("f");

                //All wordpart values are zero based and exclusive
                sd = double.Parse(data_string.Substring(0, end_pos1)); //start is inclusive
                // Fields after f have fixed widths. Example, after dropping the first two
                // characters: 12345f0901520+1803045 gives sd 12345, which becomes 12.345 once
                // divided by 1000, then V 090 deg 15 min 20 sec, then H 180 deg 30 min 45 sec. The
                // character at f+8 is skipped. A field that is one digit longer or shorter shifts
                // all the fields after it.
                v_deg = int.Parse(data_string.Substring(end_pos1 + 1, 3)); //end_pos1 == delimeter for 
                v_min = int.Parse(data_string.Substring(end_pos1 + 4, 2));
                v_sec = double.Parse(data_string.Substring(end_pos1 + 6, 2));
                h_deg = int.Parse(data_string.Substring(end_pos1 + 9, 3));
                h_min = int.Parse(data_string.Substring(end_pos1 + 12, 2));
                h_sec = double.Parse(data_string.Substring(end_pos1 + 14, 2));
                sd = sd / 1000; //convert mm to meters
            }
            catch 
            {
                Error_Msg = "ERROR: HVD Data!";
                App.PollingLog_ProcessingWaypoint("TopconGTS", "TopconGTS_ParseHVD", Error_Msg);
                return false;
            }
            //----------------------------------------
            //Set global variables
            //----------------------------------------
            App.PollingLog_ProcessingWaypoint("TopconGTS", "TopconGTS_ParseHVD", "Set exposed value variables.");
            // Shared fields are assigned only after every field has parsed, so a failed parse
            // leaves the previous shot's values in place.
            V_Deg = v_deg;
            V_Min = v_min;
            V_Sec = v_sec;
            H_Deg = h_deg;
            H_Min = h_min;
            H_Sec = h_sec;
            Slope_Distance = sd;
            // The helpers read the vertical angle back through VDeg, VMin and VSec, so they must
            // run after those fields are assigned. The three _M values are metric conversions of
            // the distances computed just before them.
            Horizontal_Distance = App.ConversionMethods.Calc_HorizDistance(VDeg, VMin, VSec, Slope_Distance);
            Vertical_Distance = App.ConversionMethods.Calc_VertDistance(VDeg, VMin, VSec, Slope_Distance);
            Slope_Distance_M = App.ConversionMethods.Calc_MetricDistance(Slope_Distance);
            Horizontal_Distance_M = App.ConversionMethods.Calc_MetricDistance(Horizontal_Distance);
            Vertical_Distance_M = App.ConversionMethods.Calc_MetricDistance(Vertical_Distance);
            App.PollingLog_ProcessingWaypoint("TopconGTS", "TopconGTS_ParseHVD", "Success.");
            return true;
        }

        private bool TopconGTS_ParseHV(string data_string)
        {
            int v_deg = 0;
            int v_min = 0;
            double v_sec = 0;
            int h_deg = 0;
            int h_min = 0;
            double h_sec = 0;
            App.PollingLog_ProcessingWaypoint("TopconGTS", "TopconGTS_ParseHV", "Start HV Parse.");
            try
            {
                //Strip off preface
                data_string = data_string.Substring(1);
                //Find markers - +
                int end_pos1 = data_string.IndexOf("+");
                // end_pos2 is the next + after the first one, or failing that the next -. If
                // neither exists it is -1, the h_sec length turns negative, Substring throws, and
                // the catch reports ERROR: HV Data!.
                int end_pos2 = data_string.IndexOf("+", end_pos1 + 1);
                if (end_pos2 < 0) //Check other markers "-"
                {
                    end_pos2 = data_string.IndexOf("-", end_pos1 + 1);
                }

                //All wordpart values are zero based and exclusive
                v_deg = int.Parse(data_string.Substring(0, 3)); //start is inclusive
                // Example: <0901520+1803045+ becomes 0901520+1803045+ once its first character is
                // dropped. The first + is at 7, so V is 090, 15 and 20, with the seconds taken
                // from positions 5 to 6. H is 180, 30 and 45, ending before the second + at 15.
                // Seconds have a variable width here, while degrees and minutes do not.
                v_min = int.Parse(data_string.Substring(3, 2));
                v_sec = double.Parse(data_string.Substring(5, end_pos1 - 5));
                h_deg = int.Parse(data_string.Substring(end_pos1 + 1, 3));
                h_min = int.Parse(data_string.Substring(end_pos1 + 4, 2));
                h_sec = double.Parse(data_string.Substring(end_pos1 + 6, end_pos2 - (end_pos1 + 6))); //endPos2 is inclusive
            }
            catch
            {
                Error_Msg = "ERROR: HV Data!";
                App.PollingLog_ProcessingWaypoint("TopconGTS", "TopconGTS_ParseHV", Error_Msg);
                return false;
            }
            //----------------------------------------
            //Set global variables
            //----------------------------------------
            App.PollingLog_ProcessingWaypoint("TopconGTS", "TopconGTS_ParseHV", "Set exposed value variables.");
            // Only angles are assigned. Distance fields keep whatever the last distance parse left
            // in them.
            V_Deg = v_deg;
            V_Min = v_min;
            V_Sec = v_sec;
            H_Deg = h_deg;
            H_Min = h_min;
            H_Sec = h_sec;
            App.PollingLog_ProcessingWaypoint("TopconGTS", "TopconGTS_ParseHV", "Success.");
            return true;
        }

        #endregion


        #region Leica Functions

        // Check manual page 45 for GSI-Europe
        // Check manual page 53 for GSI Manual
        private void LeicaTPS_GSI(bool distance)
        {
            // Opens the port if needed and sends one request line, asking for angles, or for
            // angles and slope distance when distance is true. On failure it resets the instrument
            // if the port is open, closes the port, marks the shot cancelled and stops the timer.
            string function = "Initiate Polling.";
            try
            {
                App.PollingLog_ProcessingWaypoint("LeicaTPS_GSI", "LeicaTPS_GSI", function);
                function = "Check that COM1 is open.";
                if (!COM1.IsOpen)
                {
                    function = "Open COM1.";
                    COM1.Open();
                }

                //Send start command
                function = "Set polling mode (Angle or Distance.}";
                string cmd_str = "GET/M/WI21/WI22\\013\\010"; //Angles only.
                //Send start command
                if (distance)
                {
                    cmd_str = "GET/M/WI21/WI22/WI31\\013\\010"; //Angles and Slope Distance
                }

                WaitingForData = true;
                ClearToMeasure = false;
                function = "Send measurement mode.";
                App.PollingLog_AddSendCommandLog("LeicaTPS_GSI", "LeicaTPS_GSI", function, cmd_str);
                byte[] out_data = App.FormatMethods.ConvertStringToByteArray(cmd_str);
                COM1.Write(out_data, 0, out_data.Length);
                App.PollingLog_ProcessingWaypoint("LeicaTPS_GSI", "LeicaTPS_GSI", "Measurement Request Sent.");
            }
            catch (Exception ex)
            {
                App.PollingLog_AddExceptionLog(ex.StackTrace, ex.Message, "LeicaTPS_GSI", "LeicaTPS_GSI", function);
                if (COM1.IsOpen)
                {
                    //Stop Measurent
                    LeicaTPS_GSI_ResetGun();
                    //Close COM
                    try
                    {
                        COM1.Close();
                    }
                    catch
                    {
                    }
                }

                Cancelled = true;
                Error_Msg = "COM Port Error.";
                timer.Enabled = false;
            }
        }

        private void LeicaTPS_GSIReceived(SerialDataReceivedEventArgs e)
        {
            // This method does not reset the timeout count, so the shot times out Timeout_Delay
            // ticks after ObservePoint whatever arrives. Any line other than the four-character
            // acknowledgement is taken as the reading, whatever its length.
            string function = "Start Receiving.";
            try
            {
                if (e.EventType == SerialData.Chars)
                {
                    App.PollingLog_ProcessingWaypoint("LeicaTPS_GSI", "LeicaTPS_GSIReceived", function);
                    //[CR][LF]{ETX} are appended.
                    string str_value = COM1.ReadLine();
                    function = "Clean string.";
                    str_value = str_value.Trim();
                    str_value = str_value.Trim(new char[] { (char)3, '\n', '\r' }); //Gun Prefaces with ETX
                    App.PollingLog_AddReceiveLog("LeicaTPS_GSI", "LeicaTPS_GSIReceived", function, str_value);

                    //Check if Response or Reading
                    function = "Check for ACK.";
                    if ((str_value.Length == 4) && ((int)str_value[0] == 6) && (str_value.Substring(1, 3) == "006"))
                    {
                        return; //Its a good response -- wait for actual data.
                    }

                    function = "Assign ReceiveString.";
                    this.ReceiveString = str_value; //This has to be HERE
                    //Unset distance measurement
                    LeicaTPS_GSI_ResetGun();

                    //Validate input string
                    function = "Validate string.";
                    // READY is set even when validation fails, so timer_Tick ends the shot with
                    // ValuesReady false. The reset above runs before parsing starts.
                    Shot_Successful = LeicaTPS_GSI_ValidateStr(str_value);
                    READY = true;
                    function = "Success.";
                    App.PollingLog_ProcessingWaypoint("LeicaTPS_GSI", "LeicaTPS_GSIReceived", function);
                }
            }
            catch (Exception ex)
            {
                // READY stays false after an exception here, so the shot ends through the timeout
                // branch of timer_Tick, with the port already closed.
                App.PollingLog_AddExceptionLog(ex.StackTrace, ex.Message, "LeicaTPS_GSI", "LeicaTPS_GSIReceived", function);
                if (COM1.IsOpen)
                {
                    //Unset distance measurement
                    LeicaTPS_GSI_ResetGun();
                    //Close COM
                    try
                    {
                        COM1.Close();
                    }
                    catch
                    {
                    }
                }
            }
        }

        private void LeicaTPS_GSI_ResetGun()
        {
            // Sends the same short string three times with no pause between writes. A write
            // failure is logged and the port closed.
            string function = "";
            try
            {
                //Build stop string
                function = "Build stop string.";
                byte[] out_data = App.FormatMethods.ConvertStringToByteArray("?\\013\\010");
                //Send stop command three times.
                function = "Send Stop command 1.";
                App.PollingLog_AddSendCommandLog("LeicaTPS_GSI", "LeicaTPS_GSI_ResetGun", function, "?\\013\\010");
                COM1.Write(out_data, 0, out_data.Length);
                function = "Send Stop command 2.";
                App.PollingLog_AddSendCommandLog("LeicaTPS_GSI", "LeicaTPS_GSI_ResetGun", function, "?\\013\\010");
                COM1.Write(out_data, 0, out_data.Length);
                function = "Send Stop command 3.";
                App.PollingLog_AddSendCommandLog("LeicaTPS_GSI", "LeicaTPS_GSI_ResetGun", function, "?\\013\\010");
                COM1.Write(out_data, 0, out_data.Length);
            }
            catch (Exception ex)
            {
                App.PollingLog_AddExceptionLog(ex.StackTrace, ex.Message, "LeicaTPS_GSI", "LeicaTPS_GSI_ResetGun", function);
                if (COM1.IsOpen)
                {
                    //Close COM
                    try
                    {
                        COM1.Close();
                    }
                    catch
                    {
                    }
                }
            }
        }

        private bool LeicaTPS_GSI_ValidateStr(string received_string)
        {
            // Parses with the parser chosen by EDM. For a distance shot it then rejects a slope
            // distance of exactly 0 and leaves Error_Msg set.
            bool return_value = false;
            App.PollingLog_ProcessingWaypoint("LeicaTPS_GSI", "LeicaTPS_GSI_ValidateStr", "Begin Validation.");
            if (LeicaTPS_GSI_Parse(received_string))
            {
                //Do final Validation
                if (EDM)
                {
                    if (SD == 0)
                    {
                        Error_Msg = "ERROR: Distance!";
                        App.PollingLog_ProcessingWaypoint("LeicaTPS_GSI", "LeicaTPS_GSI_ValidateStr", Error_Msg);
                    }
                    else
                        return_value = true;
                }
                else //Good to go.
                    return_value = true;
            }
            App.PollingLog_ProcessingWaypoint("LeicaTPS_GSI", "LeicaTPS_GSIReceived", "Return " + return_value.ToString());
            return return_value;
        }

        private bool LeicaTPS_GSI_Parse(string received_string)
        {
            bool return_value = false;
            App.PollingLog_ProcessingWaypoint("LeicaTPS_GSI", "LeicaTPS_GSI_Parse", "Determine parse mode.");
            //Check if HVD or HV
            if (EDM)
            {
                return_value = LeicaTPS_GSI_ParseHVD(received_string);
            }
            else
            {
                return_value = LeicaTPS_GSI_ParseHV(received_string);
            }
            return return_value;
        }

        private bool LeicaTPS_GSI_ParseHVD(string data_string)
        {
            double sd = 0;
            int v_deg = 0;
            int v_min = 0;
            double v_sec = 0;
            int h_deg = 0;
            int h_min = 0;
            double h_sec = 0;
            App.PollingLog_ProcessingWaypoint("LeicaTPS_GSI", "LeicaTPS_GSI_ParseHVD", "Start HVD Parse.");
            try
            {
                //Word format
                //*12345678+DDDDDDDDDD (EDM => SD)
                //*12345678+DDDDDDDDDD -- blank T
                //*12345678+DDDDDDDDDD -- blank B (MED)
                //*12345678+DDDDDDDDDD (V)
                //*12345678+DDDDDDDDDD (HR)
                //*12345678+DDDDDDDDDD (HL)

                //Split string
                string splitter = "+ ";
                char[] delimeter = splitter.ToCharArray();
                string[] split_array = data_string.Split(delimeter);

                // Splitting on both + and space, *A+01234560 B+09015200 C+00012345 gives *A,
                // 01234560, B, 09015200, C, 00012345. H comes from token 1 as 012 deg 34 min and
                // 560 / 10 = 56.0 sec. V comes from token 3 as 090, 15 and 20.0. The distance
                // comes from token 5 as 12345 / 1000 = 12.345. Adjacent separators produce empty
                // tokens, which shift these positions.
                if (split_array.Length < 6)
                {
                    Error_Msg = "ERROR: HVD Data!";
                    App.PollingLog_ProcessingWaypoint("LeicaTPS_GSI", "LeicaTPS_GSI_ParseHVD", "Invalid return string format.");
                    return false;
                }
                //Element zero has the '*' in it, so just ignore it.

                //Put values
                long sd_value = long.Parse(split_array[5]);
                v_deg = int.Parse(split_array[3].Substring(0, 3)); //dddd.ssss
                v_min = int.Parse(split_array[3].Substring(3, 2)); //dd.sssd
                v_sec = int.Parse(split_array[3].Substring(5, 3)) / 10.0; //ss.sssd
                h_deg = int.Parse(split_array[1].Substring(0, 3)); //dddd.ssss
                h_min = int.Parse(split_array[1].Substring(3, 2)); //dd.sssd
                h_sec = int.Parse(split_array[1].Substring(5, 3)) / 10.0; //ss.sssd
                sd = (sd_value / 1000.0); //convert mm to meters
            }
            catch
            {
                Error_Msg = "ERROR: HVD Data!";
                App.PollingLog_ProcessingWaypoint("LeicaTPS_GSI", "LeicaTPS_GSI_ParseHVD", Error_Msg);
                return false;
            }
            //----------------------------------------
            //Set global variables
            //----------------------------------------
            App.PollingLog_ProcessingWaypoint("LeicaTPS_GSI", "LeicaTPS_GSI_ParseHVD", "Set exposed value variables.");
            // Shared fields are assigned only after every value has parsed, as in the other
            // parsers.
            V_Deg = v_deg;
            V_Min = v_min;
            V_Sec = v_sec;
            H_Deg = h_deg;
            H_Min = h_min;
            H_Sec = h_sec;
            Slope_Distance = sd;
            // Horizontal and vertical distances are derived from the vertical angle and slope
            // distance in the same order as in TopconGTS_ParseHVD, with the metric copies
            // converted afterwards.
            Horizontal_Distance = App.ConversionMethods.Calc_HorizDistance(VDeg, VMin, VSec, Slope_Distance);
            Vertical_Distance = App.ConversionMethods.Calc_VertDistance(VDeg, VMin, VSec, Slope_Distance);
            Slope_Distance_M = App.ConversionMethods.Calc_MetricDistance(Slope_Distance);
            Horizontal_Distance_M = App.ConversionMethods.Calc_MetricDistance(Horizontal_Distance);
            Vertical_Distance_M = App.ConversionMethods.Calc_MetricDistance(Vertical_Distance);
            App.PollingLog_ProcessingWaypoint("LeicaTPS_GSI", "LeicaTPS_GSI_ParseHVD", "Success.");
            return true;
        }

        private bool LeicaTPS_GSI_ParseHV(string data_string)
        {
            int v_deg = 0;
            int v_min = 0;
            double v_sec = 0;
            int h_deg = 0;
            int h_min = 0;
            double h_sec = 0;
            App.PollingLog_ProcessingWaypoint("LeicaTPS_GSI", "LeicaTPS_GSI_ParseHV", "Start HV Parse.");
            try
            {
                //Word format
                //*12345678+DDDDDDDDDD 
                //*12345678+DDDDDDDDDD -- blank T
                //*12345678+DDDDDDDDDD -- blank B (MED)
                //*12345678+DDDDDDDDDD (V)
                //*12345678+DDDDDDDDDD (HR)
                //*12345678+DDDDDDDDDD (HL)

                //Split string
                string splitter = "+ ";
                char[] delimeter = splitter.ToCharArray();
                string[] split_array = data_string.Split(delimeter);

                // Only tokens 1 (horizontal) and 3 (vertical) are read, so four tokens are enough.
                // The digit layout of each token is the same as in LeicaTPS_GSI_ParseHVD.
                if (split_array.Length < 4)
                {
                    Error_Msg = "ERROR: HV Data!";
                    App.PollingLog_ProcessingWaypoint("LeicaTPS_GSI", "LeicaTPS_GSI_ParseHV", "Invalid return string format.");
                    return false;
                }
                //Element zero has the '*' in it, so just ignore it.

                //Put values
                v_deg = int.Parse(split_array[3].Substring(0, 3)); //dddd.ssss
                v_min = int.Parse(split_array[3].Substring(3, 2)); //dd.sssd
                v_sec = int.Parse(split_array[3].Substring(5, 3)) / 10.0; //ss.sssd
                h_deg = int.Parse(split_array[1].Substring(0, 3)); //dddd.ssss
                h_min = int.Parse(split_array[1].Substring(3, 2)); //dd.sssd
                h_sec = int.Parse(split_array[1].Substring(5, 3)) / 10.0; //ss.sssd
            }
            catch
            {
                Error_Msg = "ERROR: HVD Data!";
                App.PollingLog_ProcessingWaypoint("LeicaTPS_GSI", "LeicaTPS_GSI_ParseHV", Error_Msg);
                return false;
            }
            //----------------------------------------
            //Set global variables
            //----------------------------------------
            App.PollingLog_ProcessingWaypoint("LeicaTPS_GSI", "LeicaTPS_GSI_ParseHV", "Set exposed value variables.");
            V_Deg = v_deg;
            V_Min = v_min;
            V_Sec = v_sec;
            H_Deg = h_deg;
            H_Min = h_min;
            H_Sec = h_sec;
            App.PollingLog_ProcessingWaypoint("LeicaTPS_GSI", "LeicaTPS_GSI_ParseHV", "Success.");
            return true;
        }

        //-------------------
        //Leica TPS GeoCom 
        //-------------------
        private void LeicaTPS_GeoCom(bool distance)
        {
            // Opens the port if needed and writes a single request line chosen by distance.
            // Replies of both kinds arrive through LeicaTPS_GeoComReceived, and EDM picks the
            // parser later.
            string function = "Initiate Polling.";
            try
            {
                App.PollingLog_ProcessingWaypoint("LeicaTPS_GeoCom", "LeicaTPS_GeoCom", function);
                function = "Check that COM1 is open.";
                if (!COM1.IsOpen)
                {
                    function = "Open COM1.";
                    COM1.Open();
                }


                //Send start command
                function = "Set polling mode (Angle or Distance.}";
                string cmd_str = "\\010%R1Q,2107:\\013\\010"; //Angles only.
                //Send start command
                if (distance)
                {
                    cmd_str = "\\010%R1Q,17017:2\\013\\010"; //Angles and Slope Distance
                }

                // As in the other send methods, WaitingForData is set before the write so the
                // reply is not dropped.
                WaitingForData = true;
                ClearToMeasure = false;
                function = "Send measurement mode.";
                App.PollingLog_AddSendCommandLog("LeicaTPS_GeoCom", "LeicaTPS_GeoCom", function, cmd_str);
                byte[] out_data = App.FormatMethods.ConvertStringToByteArray(cmd_str);
                COM1.Write(out_data, 0, out_data.Length);
                App.PollingLog_ProcessingWaypoint("LeicaTPS_GeoCom", "LeicaTPS_GeoCom", "Measurement Request Sent.");
            }
            catch (Exception ex)
            {
                App.PollingLog_AddExceptionLog(ex.StackTrace, ex.Message, "LeicaTPS_GeoCom", "LeicaTPS_GeoCom", function);
                if (COM1.IsOpen)
                {
                    //Stop Measurent
                    LeicaTPS_GeoCom_ResetGun();
                    //Close COM
                    try
                    {
                        COM1.Close();
                    }
                    catch
                    {
                    }
                }

                Cancelled = true;
                Error_Msg = "COM Port Error.";
                timer.Enabled = false;
            }
        }

        private void LeicaTPS_GeoComReceived(SerialDataReceivedEventArgs e)
        {
            // Any line other than the four-character acknowledgement is taken as the reading. No
            // reset command is sent after it, and the timeout count is not restarted.
            string function = "Start Receiving.";
            try
            {
                if (e.EventType == SerialData.Chars)
                {
                    App.PollingLog_ProcessingWaypoint("LeicaTPS_GeoCom", "LeicaTPS_GeoComReceived", function);
                    //[CR][LF]{ETX} are appended.
                    string str_value = COM1.ReadLine();
                    function = "Clean string.";
                    str_value = str_value.Trim();
                    str_value = str_value.Trim(new char[] { (char)3, '\n', '\r' }); //Gun Prefaces with ETX
                    App.PollingLog_AddReceiveLog("LeicaTPS_GSI", "LeicaTPS_GSIReceived", function, str_value);

                    //Check if Response or Reading
                    function = "Check for ACK.";
                    if ((str_value.Length == 4) && ((int)str_value[0] == 6) && (str_value.Substring(1, 3) == "006"))
                    {
                        return; //Its a good response -- wait for actual data.
                    }
                    function = "Assign ReceiveString.";
                    this.ReceiveString = str_value; //This has to be HERE

                    //Validate input string
                    function = "Validate string.";
                    Shot_Successful = LeicaTPS_GeoCom_ValidateStr(str_value);
                    READY = true;
                    function = "Success.";
                    App.PollingLog_ProcessingWaypoint("LeicaTPS_GeoCom", "LeicaTPS_GeoComReceived", function);
                }
            }
            catch (Exception ex)
            {
                App.PollingLog_AddExceptionLog(ex.StackTrace, ex.Message, "LeicaTPS_GeoCom", "LeicaTPS_GeoComReceived", function);
                if (COM1.IsOpen)
                {
                    //Unset distance measurement
                    LeicaTPS_GeoCom_ResetGun();

                    //Close COM
                    try
                    {
                        COM1.Close();
                    }
                    catch
                    {
                    }
                }
            }
        }

        private void LeicaTPS_GeoCom_ResetGun()
        {
        }

        private bool LeicaTPS_GeoCom_ValidateStr(string received_string)
        {
            // Example: %R1P,0,0:0,1.5,1.2,10.0 passes the prefix test, loses everything up to the
            // first colon to leave 0,1.5,1.2,10.0, has error code 0, and 1.5,1.2,10.0 goes to the
            // parser. A reply with code 1 would instead set Error_Msg to ERROR: 1.
            bool return_value = false;
            App.PollingLog_ProcessingWaypoint("LeicaTPS_GeoCom", "LeicaTPS_GeoCom_ValidateStr", "Begin Validation.");

            //Check that '%R1P' exists
            if (received_string.Trim().StartsWith("%R1P") == false)
            {
                Error_Msg = "Not GeoCom Format!";
                App.PollingLog_ProcessingWaypoint("LeicaTPS_GeoCom", "LeicaTPS_GeoCom_ValidateStr", "Not GeoCom Format!  Missing %R1P");
                return false;
            }
            //Need to trim "%R1P,0,0:" value off
            int trim1 = received_string.IndexOf(":");
            if (trim1 < 0)
            {
                Error_Msg = "Not GeoCom Format!";
                App.PollingLog_ProcessingWaypoint("LeicaTPS_GeoCom", "LeicaTPS_GeoCom_ValidateStr", "Not GeoCom Format!  Missing :");
                return false;
            }
            App.PollingLog_ProcessingWaypoint("LeicaTPS_GeoCom", "LeicaTPS_GeoCom_ValidateStr", "Trim header info.");
            received_string = received_string.Substring(trim1 + 1);

            //Find first ',' == error code
            trim1 = received_string.IndexOf(",");
            // A result below 1 rejects both a missing comma and an empty error code, such as a
            // remainder that starts with a comma.
            if (trim1 < 1)
            {
                Error_Msg = "Not GeoCom Format!";
                App.PollingLog_ProcessingWaypoint("LeicaTPS_GeoCom", "LeicaTPS_GeoCom_ValidateStr", "Not GeoCom Format!  Missing error msg delimiter.");
                return false;
            }
            string error_code = received_string.Substring(0, trim1);
            // The code must be exactly the text 0; 00 or a code padded with spaces counts as an
            // error.
            if (error_code != "0")
            {
                Error_Msg = "ERROR: " + error_code;
                App.PollingLog_ProcessingWaypoint("LeicaTPS_GeoCom", "LeicaTPS_GeoCom_ValidateStr", Error_Msg);
                return false;
            }
            App.PollingLog_ProcessingWaypoint("LeicaTPS_GeoCom", "LeicaTPS_GeoCom_ValidateStr", "Trim error code.");
            received_string = received_string.Substring(trim1 + 1);


            //Check Parameter
            if (LiecaTPS_GeoCOM_Parse(received_string))
            {
                //Do final Validation
                if (EDM)
                {
                    if (SD == 0)
                    {
                        Error_Msg = "ERROR: Distance!";
                    }
                    else
                        return_value = true;
                }
                else//Good to go.
                    return_value = true;
            }
            App.PollingLog_ProcessingWaypoint("LeicaTPS_GeoCom", "LeicaTPS_GeoCom_ValidateStr", "Return " + return_value.ToString());
            return return_value;
        }

        private bool LiecaTPS_GeoCOM_Parse(string received_string)
        {
            App.PollingLog_ProcessingWaypoint("LeicaTPS_GeoCom", "LiecaTPS_GeoCOM_Parse", "Determine parse mode.");
            //Check if HVD or HV
            if (EDM)
            {
                //Parse HVD
                LeicaTPS_GeoCom_ParseHVD(received_string);
            }
            else
            {
                //Parse HV
                LeicaTPS_GeoCom_ParseHV(received_string);
            }
            return true;
        }

        private bool LeicaTPS_GeoCom_ParseHVD(string data_string)
        {
            double sd = 0;          //Slope Distance in meters
            double v_rad = 0;       //318795.12, Vertical angle in Radians
            int v_deg = 0;
            int v_min = 0;
            double v_sec = 0;
            double h_rad = 0;       //7984106.03, Horizontal Angle in Radians
            int h_deg = 0;
            int h_min = 0;
            double h_sec = 0;

            App.PollingLog_ProcessingWaypoint("LeicaTPS_GeoCom", "LeicaTPS_GeoCom_ParseHVD", "Start HVD Parse.");
            //Word format: H, V, SD

            string splitter = ",";
            char[] delimeter = splitter.ToCharArray();
            string[] split_array = data_string.Split(delimeter);

            // Tokens are H, V and SD in that order, and any extra tokens are ignored. double.Parse
            // uses the current culture, so the decimal separator must match it.
            if (split_array.Length < 3)
            {
                Error_Msg = "ERROR: HVD Data! [1]";
                App.PollingLog_ProcessingWaypoint("LeicaTPS_GeoCom", "LeicaTPS_GeoCom_ParseHVD", Error_Msg);
                return false;
            }

            //Get values
            try
            {
                sd = double.Parse(split_array[2]); //Slope Distance in meters
                v_rad = double.Parse(split_array[1]); //318795.087990378, Vertical angle in Radians
                h_rad = double.Parse(split_array[0]); //7984106.03959682, Horizontal Angle in Radians
            }
            catch
            {
                Error_Msg = "ERROR: HVD Data! [2]";
                App.PollingLog_ProcessingWaypoint("LeicaTPS_GeoCom", "LeicaTPS_GeoCom_ParseHVD", Error_Msg);
                return false;
            }

            string direction = "";
            // The vertical result goes into V_Deg, V_Min and V_Sec before the horizontal
            // conversion runs, so a failure there leaves new V values beside old H values. The
            // direction output is not used.
            if (!App.ConversionMethods.RadiansToDegreeComponents(v_rad, out v_deg, out v_min, out v_sec, out direction))
            {
                Error_Msg = "ERROR: HVD Data! [3]";
                App.PollingLog_ProcessingWaypoint("LeicaTPS_GeoCom", "LeicaTPS_GeoCom_ParseHVD", Error_Msg);
                return false;
            }
            App.PollingLog_ProcessingWaypoint("LeicaTPS_GeoCom", "LeicaTPS_GeoCom_ParseHVD", "Set exposed V value variables.");
            V_Deg = v_deg;
            V_Min = v_min;
            V_Sec = v_sec;

            if (!App.ConversionMethods.RadiansToDegreeComponents(h_rad, out h_deg, out h_min, out h_sec, out direction))
            {
                Error_Msg = "ERROR: HVD Data! [4]";
                App.PollingLog_ProcessingWaypoint("LeicaTPS_GeoCom", "LeicaTPS_GeoCom_ParseHVD", Error_Msg);
                return false;
            }
            App.PollingLog_ProcessingWaypoint("LeicaTPS_GeoCom", "LeicaTPS_GeoCom_ParseHVD", "Set exposed H & D value variables.");
            H_Deg = h_deg;
            H_Min = h_min;
            H_Sec = h_sec;

            //Load up distances
            Slope_Distance_M = sd;
            // The instrument distance is stored as the metric slope distance, and the metric
            // horizontal and vertical distances are computed from it. The other three fields are
            // converted from those with Calc_EnglishDistance, the opposite direction to
            // TopconGTS_ParseHVD.
            Horizontal_Distance_M = App.ConversionMethods.Calc_HorizDistance(V_Deg, V_Min, V_Sec, Slope_Distance_M);
            Horizontal_Distance = App.ConversionMethods.Calc_EnglishDistance(Horizontal_Distance_M);
            //Calc_Vdistance
            Vertical_Distance_M = App.ConversionMethods.Calc_VertDistance(VDeg, VMin, VSec, Slope_Distance_M);
            Vertical_Distance = App.ConversionMethods.Calc_EnglishDistance(Vertical_Distance_M);
            Slope_Distance = App.ConversionMethods.Calc_EnglishDistance(Slope_Distance_M);

            App.PollingLog_ProcessingWaypoint("LeicaTPS_GeoCom", "LeicaTPS_GeoCom_ParseHVD", "Success.");
            return true;
        }

        private bool LeicaTPS_GeoCom_ParseHV(string data_string)
        {
            double v_rad = 0;       //318795.12, Vertical angle in Radians
            int v_deg = 0;
            int v_min = 0;
            double v_sec = 0;
            double h_rad = 0;       //7984106.03, Horizontal Angle in Radians
            int h_deg = 0;
            int h_min = 0;
            double h_sec = 0;

            App.PollingLog_ProcessingWaypoint("LeicaTPS_GeoCom", "LeicaTPS_GeoCom_ParseHV", "Start HV Parse.");
            //Token format: H, V

            string splitter = ",";
            char[] delimeter = splitter.ToCharArray();
            string[] split_array = data_string.Split(delimeter);

            if (split_array.Length < 2)
            {
                Error_Msg = "ERROR: HV Data! [1]";
                App.PollingLog_ProcessingWaypoint("LeicaTPS_GeoCom", "LeicaTPS_GeoCom_ParseHV", Error_Msg);
                return false;
            }
            //Get values
            try
            {
                v_rad = double.Parse(split_array[1]); //318795.087990378, Vertical angle in Radians
                h_rad = double.Parse(split_array[0]); //7984106.03959682, Horizontal Angle in Radians
            }
            catch
            {
                Error_Msg = "ERROR: HVD Data! [2]";
                App.PollingLog_ProcessingWaypoint("LeicaTPS_GeoCom", "LeicaTPS_GeoCom_ParseHV", Error_Msg);
                return false;
            }

            App.PollingLog_ProcessingWaypoint("LeicaTPS_GeoCom", "LeicaTPS_GeoCom_ParseHV", "Get V Values.");
            string direction = "";
            // A failed conversion returns false without setting Error_Msg. As in the distance
            // parser, V is assigned before H is converted.
            if (!App.ConversionMethods.RadiansToDegreeComponents(v_rad, out v_deg, out v_min, out v_sec, out direction))
                return false;
            V_Deg = v_deg;
            V_Min = v_min;
            V_Sec = v_sec;

            App.PollingLog_ProcessingWaypoint("LeicaTPS_GeoCom", "LeicaTPS_GeoCom_ParseHV", "Get H Values.");
            if (!App.ConversionMethods.RadiansToDegreeComponents(h_rad, out h_deg, out h_min, out h_sec, out direction))
                return false;
            H_Deg = h_deg;
            H_Min = h_min;
            H_Sec = h_sec;
            App.PollingLog_ProcessingWaypoint("LeicaTPS_GeoCom", "LeicaTPS_GeoCom_ParseHV", "Success.");
            return true;
        }

        //-------------------
        //Leica NA GSI 
        //-------------------
        // Check manual page 70 for GSI-Europe
        // Check manual page 76 for GSI Manual
        private void LeicaNA_GSI()
        {
            // Opens the port and sends the first request. The reading comes from a second
            // exchange, which LeicaNA_GSIReceived starts once the instrument answers with a line
            // beginning with ?.
            string function = "Initiate Polling.";
            try
            {
                App.PollingLog_ProcessingWaypoint("LeicaNA_GSI", "LeicaNA_GSI", function);
                function = "Check that COM1 is open.";
                if (!COM1.IsOpen)
                {
                    function = "Open COM1.";
                    COM1.Open();
                }

                //Initiate Reading
                WaitingForData = true;
                ClearToMeasure = false;
                function = "Send measurement mode.";
                App.PollingLog_AddSendCommandLog("LeicaNA_GSI", "LeicaNA_GSI", function, "c\\013\\010");
                byte[] out_data = App.FormatMethods.ConvertStringToByteArray("c\\013\\010");
                COM1.Write(out_data, 0, out_data.Length);
                App.PollingLog_ProcessingWaypoint("LeicaNA_GSI", "LeicaNA_GSI", "Measurement Request Sent.");
            }
            catch (Exception ex)
            {
                App.PollingLog_AddExceptionLog(ex.StackTrace, ex.Message, "LeicaNA_GSI", "LeicaNA_GSI", function);
                if (COM1.IsOpen)
                {
                    //Reset Level
                    LeicaNA_GSI_ResetGun();
                    //Close COM
                    try
                    {
                        COM1.Close();
                    }
                    catch
                    {
                    }
                }

                Cancelled = true;
                Error_Msg = "COM Port Error.";
                timer.Enabled = false;
            }
        }

        private void LeicaNA_GSIReceived(SerialDataReceivedEventArgs e)
        {
            // A two-stage exchange driven by ClearToMeasure. Example: after the first request, a
            // reply ?abc sets ClearToMeasure and sends the reading request through
            // TakeLevelReading, and the next line is validated as the reading. A first reply that
            // does not start with ? is validated as the reading at once. Both stages share one
            // timeout, because the count is not restarted.
            string function = "Start Receiving.";
            try
            {
                if (e.EventType == SerialData.Chars)
                {
                    App.PollingLog_ProcessingWaypoint("LeicaNA_GSI", "LeicaNA_GSIReceived", function);
                    //[CR][LF]{ETX} are appended.
                    string str_value = COM1.ReadLine();
                    function = "Clean string.";
                    str_value = str_value.Trim();
                    str_value = str_value.Trim(new char[] { (char)3, '\n', '\r' }); //Gun Prefaces with ETX
                    App.PollingLog_AddReceiveLog("LeicaNA_GSI", "LeicaNA_GSIReceived", function, str_value);

                    //Check Clear to Read
                    if (ClearToMeasure == false)
                    {
                        function = "Check for Response.";
                        App.PollingLog_ProcessingWaypoint("LeicaNA_GSI", "LeicaNA_GSIReceived", function);
                        if (str_value.StartsWith("?"))
                        {
                            //Go to measurement mode
                            ClearToMeasure = true;
                            function = "Initiate measurement.";
                            App.PollingLog_ProcessingWaypoint("LeicaNA_GSI", "LeicaNA_GSIReceived", function);
                            function = "Send measurement mode.";
                            // The reading request is logged here, under the name TakeLevelReading,
                            // before that method writes it.
                            App.PollingLog_AddSendCommandLog("LeicaNA_GSI", "TakeLevelReading", function, "GET/M/11/32/330\\013\\010");
                            TakeLevelReading();
                            function = "Wait for reply.";
                            App.PollingLog_ProcessingWaypoint("LeicaNA_GSI", "LeicaNA_GSIReceived", function);
                            return; //Its a good response -- wait for actual data.
                        }
                    }

                    //Validate input string
                    function = "Assign ReceiveString.";
                    this.ReceiveString = str_value; //This has to be here
                    function = "Validate string.";
                    Shot_Successful = LeicaNA_GSI_ValidateStr(str_value);
                    // READY is set whether or not the line parsed, so a bad reply also ends the
                    // shot.
                    READY = true;
                    function = "Success.";
                    App.PollingLog_ProcessingWaypoint("LeicaNA_GSI", "LeicaNA_GSIReceived", function);
                }
            }
            catch (Exception ex)
            {
                App.PollingLog_AddExceptionLog(ex.StackTrace, ex.Message, "LeicaNA_GSI", "LeicaNA_GSIReceived", function);
                if (COM1.IsOpen)
                {
                    //Reset Level
                    LeicaNA_GSI_ResetGun();
                    //Close COM
                    try
                    {
                        COM1.Close();
                    }
                    catch
                    {
                    }
                }
            }
        }


        // Check manual page 110 for GSI-Europe
        // Check manual page 105 for GSI Manual
        private void TakeLevelReading()
        {
            // Called from LeicaNA_GSIReceived on the serial event thread, where WaitingForData is
            // already true. ReceiveString is cleared so that only the answer to this request is
            // stored.
            byte[] out_data = App.FormatMethods.ConvertStringToByteArray("GET/M/11/32/330\\013\\010");
            WaitingForData = true;
            ReceiveString = "";
            COM1.Write(out_data, 0, out_data.Length);
        }

        private void LeicaNA_GSI_ResetGun()
        {
        }

        private bool LeicaNA_GSI_ValidateStr(string received_string)
        {
            // value1 starts at -1 and value2 at 0, but they reach CalculateValues only after both
            // have parsed.
            long value1 = -1;
            long value2 = 0;

            App.PollingLog_ProcessingWaypoint("LeicaNA_GSI", "LeicaNA_GSI_ValidateStr", "Begin Validation.");
            string sep = "+ ";
            char[] sep_array = sep.ToCharArray();
            string[] str_array = received_string.Split(sep_array);
            // Example: *A+x B+00025000 C+00001500 splits on + and space into *A, x, B, 00025000,
            // C, 00001500. Token 3 gives distance 25000 and token 5 gives rod 1500. Fewer than six
            // tokens is reported as Bad Level Data.
            if (str_array.Length < 6)
            {
                Error_Msg = "Bad Level Data!";
                App.PollingLog_ProcessingWaypoint("LeicaNA_GSI", "LeicaNA_GSI_ValidateStr", Error_Msg);
                return false;
            }

            //Parse data values
            try
            {
                App.PollingLog_ProcessingWaypoint("LeicaNA_GSI", "LeicaNA_GSI_ValidateStr", "Parse Return String.");
                value1 = long.Parse(str_array[3]);  //Parse Distance
                value2 = long.Parse(str_array[5]);  //Parse Rod
                LeicaNA_GSI_CalculateValues(value1, value2);
            }
            catch
            {
                Error_Msg = "Bad Level Data!";
                App.PollingLog_ProcessingWaypoint("LeicaNA_GSI", "LeicaNA_GSI_ValidateStr", Error_Msg);
                return false;
            }

            return true;
        }


        private bool LeicaNA_GSI_CalculateValues(long distance, long rod)
        {
            App.PollingLog_ProcessingWaypoint("LeicaNA_GSI", "LeicaNA_GSI_ValidateStr", "Calculate values and set english variables.");
            // Both readings are integers scaled by 1000: 25000 becomes 25.0 and 1500 becomes 1.5.
            Horizontal_Distance = (distance / 1000.0);
            Middle_Hair = (rod / 1000.0);

            //Assume English
            double hair_spacing = (Horizontal_Distance / (double)App.Stadia_Factor / 2.0);
            // The hairs are spaced half the horizontal distance divided by the stadia factor
            // either side of the middle one. With Stadia_Factor 100: 25.0 / 100 / 2 = 0.125, so
            // the upper hair is 1.625 and the lower 1.375.
            Upper_Hair = Middle_Hair + hair_spacing;
            Lower_Hair = Middle_Hair - hair_spacing;


            //Calculate metrics
            if (App.Project_Units == "METRIC")
            {
                // The _M fields are written only when Project_Units is exactly METRIC. Otherwise
                // they keep their earlier values, 0 at first.
                App.PollingLog_ProcessingWaypoint("LeicaNA_GSI", "LeicaNA_GSI_ValidateStr", "Calculate values and set english variables.");
                Horizontal_Distance_M = App.ConversionMethods.Calc_MetricDistance(Horizontal_Distance);
                Middle_Hair_M = App.ConversionMethods.Calc_MetricDistance(Middle_Hair);
                Upper_Hair_M = App.ConversionMethods.Calc_MetricDistance(Upper_Hair);
                Lower_Hair_M = App.ConversionMethods.Calc_MetricDistance(Lower_Hair);
            }
            return true;
        }

        #endregion


        #region Sokkia Functions
        
        //-------------------
        //Sokkia SET Series 
        //-------------------
        private void SOKKIA_SET_Series(bool distance)
        {
            // Opens the port if needed and writes a single short request chosen by distance. On
            // failure it sends the stop command if the port is open, closes the port, marks the
            // shot cancelled and stops the timer.
            string function = "Initiate Polling.";
            try
            {
                App.PollingLog_ProcessingWaypoint("SOKKIA_SET_Series", "SOKKIA_SET_Series", function);
                function = "Check that COM1 is open.";
                if (!COM1.IsOpen)
                {
                    function = "Open COM1.";
                    COM1.Open();
                }

                //Send start command
                function = "Set polling mode (Angle or Distance.}";
                string cmd_str = "Ee\\013"; //Angles only.

                //Send start command
                if (distance)
                {
                    cmd_str = "Ea\\013"; //Angles and Slope Distance
                }




                WaitingForData = true;
                ClearToMeasure = false;
                function = "Send measurement mode.";
                App.PollingLog_AddSendCommandLog("SOKKIA_SET_Series", "SOKKIA_SET_Series", function, cmd_str);
                byte[] out_data = App.FormatMethods.ConvertStringToByteArray(cmd_str);
                COM1.Write(out_data, 0, out_data.Length);
                App.PollingLog_ProcessingWaypoint("SOKKIA_SET_Series", "SOKKIA_SET_Series", "Measurement Request Sent.");
            }
            catch (Exception ex)
            {
                App.PollingLog_AddExceptionLog(ex.StackTrace, ex.Message, "SOKKIA_SET_Series", "SOKKIA_SET_Series", function);
                if (COM1.IsOpen)
                {
                    //Stop Measurent
                    SOKKIA_SET_Series_ResetGun();
                    //Close COM
                    try
                    {
                        COM1.Close();
                    }
                    catch
                    {
                    }
                }

                Cancelled = true;
                Error_Msg = "COM Port Error.";
                timer.Enabled = false;
            }
        }

        private void SOKKIA_SET_SeriesReceived(SerialDataReceivedEventArgs e)
        {
            // The acknowledgement line is skipped. Any other line is stored, a stop command is
            // sent, and the line is validated. The timeout count is not restarted, and READY is
            // set whether or not validation succeeds.
            string function = "Start Receiving.";
            try
            {
                if (e.EventType == SerialData.Chars)
                {
                    App.PollingLog_ProcessingWaypoint("SOKKIA_SET_Series", "SOKKIA_SET_SeriesReceived", function);
                    //[CR][LF]{ETX} are appended.
                    string str_value = COM1.ReadLine();
                    function = "Clean string.";
                    str_value = str_value.Trim();
                    str_value = str_value.Trim(new char[] { (char)3, '\n', '\r' }); //Gun Prefaces with ETX
                    App.PollingLog_AddReceiveLog("SOKKIA_SET_Series", "SOKKIA_SET_SeriesReceived", function, str_value);

                    //Check if Response or Reading
                    function = "Check for ACK.";
                    if ((str_value.Length == 4) && ((int)str_value[0] == 6) && (str_value.Substring(1, 3) == "006"))
                    {
                        return; //Its a good response -- wait for actual data.
                    }

                    function = "Assign ReceiveString.";
                    this.ReceiveString = str_value; //This has to be HERE
                    //Unset distance measurement
                    function = "Send Stop Distance Measure.";
                    SOKKIA_SET_Series_ResetGun();

                    //Validate input string
                    function = "Validate string.";
                    Shot_Successful = SOKKIA_SET_Series_ValidateStr(str_value);
                    READY = true;
                    function = "Success.";
                    App.PollingLog_ProcessingWaypoint("SOKKIA_SET_Series", "SOKKIA_SET_SeriesReceived", function);
                }
            }
            catch (Exception ex)
            {
                App.PollingLog_AddExceptionLog(ex.StackTrace, ex.Message, "SOKKIA_SET_Series", "SOKKIA_SET_SeriesReceived", function);
                if (COM1.IsOpen)
                {
                    //Unset distance measurement
                    SOKKIA_SET_Series_ResetGun();
                    //Close COM
                    try
                    {
                        COM1.Close();
                    }
                    catch
                    {
                    }
                }
            }
        }

        private void SOKKIA_SET_Series_ResetGun()
        {
            // Sends the stop string once. A write failure is logged and the port closed.
            string function = "";
            try
            {
                //Build stop string
                function = "Build stop distance measure string.";
                byte[] out_data = App.FormatMethods.ConvertStringToByteArray("\\018\\013");
                //Send stop command once.
                function = "Send Stop Distance Measure.";
                App.PollingLog_AddSendCommandLog("SOKKIA_SET_Series", "SOKKIA_SET_SeriesReceived", function, "\\018\\013");
                COM1.Write(out_data, 0, out_data.Length);
            }
            catch (Exception ex)
            {
                App.PollingLog_AddExceptionLog(ex.StackTrace, ex.Message, "SOKKIA_SET_Series", "SOKKIA_SET_Series_ResetGun", function);
                if (COM1.IsOpen)
                {
                    //Close COM
                    try
                    {
                        COM1.Close();
                    }
                    catch
                    {
                    }
                }
            }
        }

        private bool SOKKIA_SET_Series_ValidateStr(string received_string)
        {
            // Succeeds when the parser chosen by EDM succeeds and, for a distance shot, SD is not
            // exactly 0; otherwise Error_Msg explains the rejection.
            bool return_value = false;
            App.PollingLog_ProcessingWaypoint("SOKKIA_SET_Series", "SOKKIA_SET_Series_ValidateStr", "Begin Validation.");
            if (SOKKIA_SET_Series_Parse(received_string))
            {
                //Do final Validation
                if (EDM)
                {
                    if (SD == 0)
                    {
                        Error_Msg = "ERROR: Distance!";
                        App.PollingLog_ProcessingWaypoint("SOKKIA_SET_Series", "SOKKIA_SET_Series_ValidateStr", Error_Msg);
                    }
                    else
                        return_value = true;
                }
                else //Good to go.
                    return_value = true;
            }
            App.PollingLog_ProcessingWaypoint("SOKKIA_SET_Series", "SOKKIA_SET_SeriesReceived", "Return " + return_value.ToString());
            return return_value;
        }

        private bool SOKKIA_SET_Series_Parse(string received_string)
        {
            bool return_value = true;
            App.PollingLog_ProcessingWaypoint("SOKKIA_SET_Series", "SOKKIA_SET_Series_Parse", "Determine parse mode.");
            //Check if HVD or HV
            if (EDM)
            {
                return_value = SOKKIA_SET_Series_ParseHVD(received_string);
            }
            else
            {
                return_value = SOKKIA_SET_Series_ParseHV(received_string);
            }
            return return_value;
        }

        private bool SOKKIA_SET_Series_ParseHVD(string data_string)
        {
            double sd = 0;  //Slope Distance
            int v_deg = 0;  //Vertical Degrees
            int v_min = 0;  //Vertical Minutes
            double v_sec = 0;   //Vertical Seconds
            int h_deg = 0;  //Horizontal Degrees
            int h_min = 0;  //Horizontal Minutes
            double h_sec = 0;   //Horizontal Seconds

            App.PollingLog_ProcessingWaypoint("SOKKIA_SET_Series", "SOKKIA_SET_Series_ParseHVD", "Start HVD Parse.");
            try
            {
                //Word format
                string splitter = ", ";
                char[] delimeter = splitter.ToCharArray();
                string[] split_array = data_string.Split(delimeter);

                // Splitting on comma and space gives an empty token for each ', ' pair: a,b c
                // yields a, b, c, while a, b yields a, an empty token, b. The distance is token 5,
                // V token 6 and H token 7, so at least eight tokens are needed.
                if (split_array.Length < 8)
                {
                    Error_Msg = "ERROR: HVD Data!";
                    App.PollingLog_ProcessingWaypoint("SOKKIA_SET_Series", "SOKKIA_SET_Series_ParseHVD", "Invalid return string format.");
                    return false;
                }
                // IE0123456789 == Error Code
                if (split_array[6].ToUpper().Trim().StartsWith("E"))
                {
                    Error_Msg = "ERROR: SOKKIA Vertical Error Code: [" + split_array[6] + "]!";
                    App.PollingLog_ProcessingWaypoint("SOKKIA_SET_Series", "SOKKIA_SET_Series_ParseHVD", Error_Msg);
                    return false;
                }
                // Each field is first checked for a leading E after trimming and upper-casing, and
                // that is reported as an instrument error code. Otherwise the untrimmed token goes
                // to AngleComponentsFromLandXML, and that helper decides which formats it accepts.
                if (!App.FormatMethods.AngleComponentsFromLandXML(split_array[6], ref v_deg, ref v_min, ref v_sec))
                {
                    Error_Msg = "ERROR: Unable to parse Vertical value! [" + split_array[6] + "]";
                    App.PollingLog_ProcessingWaypoint("SOKKIA_SET_Series", "SOKKIA_SET_Series_ParseHVD", Error_Msg);
                    return false;
                }

                // IE0123456789 == Error Code
                if (split_array[7].ToUpper().Trim().StartsWith("E"))
                {
                    Error_Msg = "ERROR: SOKKIA Horizontal Error Code: [" + split_array[7] + "]!";
                    App.PollingLog_ProcessingWaypoint("SOKKIA_SET_Series", "SOKKIA_SET_Series_ParseHVD", Error_Msg);
                    return false;
                }
                if (!App.FormatMethods.AngleComponentsFromLandXML(split_array[7], ref h_deg, ref h_min, ref h_sec))
                {
                    Error_Msg = "ERROR: Unable to parse Horizontal value! [" + split_array[7] + "]";
                    App.PollingLog_ProcessingWaypoint("SOKKIA_SET_Series", "SOKKIA_SET_Series_ParseHVD", Error_Msg);
                    return false;
                }

                // IE0123456789 == Error Code
                if (split_array[5].ToUpper().Trim().StartsWith("E"))
                {
                    Error_Msg = "ERROR: SOKKIA Distance Error Code: [" + split_array[5] + "]!";
                    App.PollingLog_ProcessingWaypoint("SOKKIA_SET_Series", "SOKKIA_SET_Series_ParseHVD", Error_Msg);
                    return false;
                }
                // A distance of 0 parses here, but SOKKIA_SET_Series_ValidateStr rejects it later
                // for a distance shot.
                if (!App.FormatMethods.DoubleTryParse(split_array[5], out sd))
                {
                    Error_Msg = "ERROR: Unable to parse distance value! [" + split_array[5] + "]";
                    App.PollingLog_ProcessingWaypoint("SOKKIA_SET_Series", "SOKKIA_SET_Series_ParseHVD", Error_Msg);
                    return false;
                }
            }
            catch
            {
                Error_Msg = "ERROR: HVD Data!";
                App.PollingLog_ProcessingWaypoint("SOKKIA_SET_Series", "SOKKIA_SET_Series_ParseHVD", Error_Msg);
                return false;
            }
            //----------------------------------------
            //Set global variables
            //----------------------------------------
            App.PollingLog_ProcessingWaypoint("SOKKIA_SET_Series", "SOKKIA_SET_Series_ParseHVD", "Set exposed value variables.");
            // Shared fields are assigned only after all three values have passed their checks.
            V_Deg = v_deg;
            V_Min = v_min;
            V_Sec = v_sec;
            H_Deg = h_deg;
            H_Min = h_min;
            H_Sec = h_sec;
            Slope_Distance = sd;
            // Derived distances are computed from the vertical angle and slope distance, then
            // converted to metric, in the same order as in TopconGTS_ParseHVD.
            Horizontal_Distance = App.ConversionMethods.Calc_HorizDistance(VDeg, VMin, VSec, Slope_Distance);
            Vertical_Distance = App.ConversionMethods.Calc_VertDistance(VDeg, VMin, VSec, Slope_Distance);
            Slope_Distance_M = App.ConversionMethods.Calc_MetricDistance(Slope_Distance);
            Horizontal_Distance_M = App.ConversionMethods.Calc_MetricDistance(Horizontal_Distance);
            Vertical_Distance_M = App.ConversionMethods.Calc_MetricDistance(Vertical_Distance);
            App.PollingLog_ProcessingWaypoint("SOKKIA_SET_Series", "SOKKIA_SET_Series_ParseHVD", "Success.");
            return true;
        }

        private bool SOKKIA_SET_Series_ParseHV(string data_string)
        {
            int v_deg = 0;  //Vertical Degrees
            int v_min = 0;  //Vertical Minutes
            double v_sec = 0;   //Vertical Seconds
            int h_deg = 0;  //Horizontal Degrees
            int h_min = 0;  //Horizontal Minutes
            double h_sec = 0;   //Horizontal Seconds

            App.PollingLog_ProcessingWaypoint("SOKKIA_SET_Series", "SOKKIA_SET_Series_ParseHV", "Start HV Parse.");
            try
            {
                //Word format
                string splitter = ", ";
                char[] delimeter = splitter.ToCharArray();
                string[] split_array = data_string.Split(delimeter);

                // At least nine tokens are required. V is read from token 5 and H from token 6,
                // one position earlier than in the distance reply.
                if (split_array.Length < 9)
                {
                    Error_Msg = "ERROR: HV Data!";
                    App.PollingLog_ProcessingWaypoint("SOKKIA_SET_Series", "SOKKIA_SET_Series_ParseHV", "Invalid return string format.");
                    return false;
                }
                // IE0123456789 == Error Code
                if (split_array[5].ToUpper().Trim().StartsWith("E"))
                {
                    Error_Msg = "ERROR: SOKKIA Vertical Error Code: [" + split_array[5] + "]!";
                    App.PollingLog_ProcessingWaypoint("SOKKIA_SET_Series", "SOKKIA_SET_Series_ParseHVD", Error_Msg);
                    return false;
                }
                if (!App.FormatMethods.AngleComponentsFromLandXML(split_array[5], ref v_deg, ref v_min, ref v_sec))
                {
                    Error_Msg = "ERROR: Unable to parse Vertical value! [" + split_array[5] + "]";
                    App.PollingLog_ProcessingWaypoint("SOKKIA_SET_Series", "SOKKIA_SET_Series_ParseHVD", Error_Msg);
                    return false;
                }

                // IE0123456789 == Error Code
                if (split_array[6].ToUpper().Trim().StartsWith("E"))
                {
                    Error_Msg = "ERROR: SOKKIA Horizontal Error Code: [" + split_array[6] + "]!";
                    App.PollingLog_ProcessingWaypoint("SOKKIA_SET_Series", "SOKKIA_SET_Series_ParseHVD", Error_Msg);
                    return false;
                }
                if (!App.FormatMethods.AngleComponentsFromLandXML(split_array[6], ref h_deg, ref h_min, ref h_sec))
                {
                    Error_Msg = "ERROR: Unable to parse Horizontal value! [" + split_array[6] + "]";
                    App.PollingLog_ProcessingWaypoint("SOKKIA_SET_Series", "SOKKIA_SET_Series_ParseHVD", Error_Msg);
                    return false;
                }
            }
            catch
            {
                Error_Msg = "ERROR: HVD Data!";
                App.PollingLog_ProcessingWaypoint("SOKKIA_SET_Series", "SOKKIA_SET_Series_ParseHV", Error_Msg);
                return false;
            }
            //----------------------------------------
            //Set global variables
            //----------------------------------------
            App.PollingLog_ProcessingWaypoint("SOKKIA_SET_Series", "SOKKIA_SET_Series_ParseHV", "Set exposed value variables.");
            // Only angles are assigned, and distance fields keep the values from the last distance
            // parse.
            V_Deg = v_deg;
            V_Min = v_min;
            V_Sec = v_sec;
            H_Deg = h_deg;
            H_Min = h_min;
            H_Sec = h_sec;
            App.PollingLog_ProcessingWaypoint("SOKKIA_SET_Series", "SOKKIA_SET_Series_ParseHV", "Success.");
            return true;
        }

        #endregion




    }
}
