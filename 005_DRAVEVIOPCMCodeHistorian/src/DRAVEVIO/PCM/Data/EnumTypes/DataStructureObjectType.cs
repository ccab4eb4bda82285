using System;

namespace DRAVEVIO.PCM.Data.EnumTypes
{
    /// <summary>
    /// Values are built as offsets from PROJECT (100) so related kinds fall into numeric bands.
    /// Changing a base member renumbers every member derived from it.
    /// </summary>
    public enum DataStructureObjectType
    {
        NOTDEFINED = 0,

        PROJECT = 100,		//(functional, product, communication) P


		/// <summary>
		/// SUBROOT = 100 + 5 = 105.
		/// </summary>
		SUBROOT = PROJECT + 5,		//(communication)  SUBNETWORK (object of premium 5)

		REGION = PROJECT + 50,		//(functional)

        /// <summary>
        /// The functional chain counts up in steps of ten: SUBSTATION 250, VOLTAGELEVEL 260, BAY
        /// 270, CONNODE 280, DEVICE 290, CONNECTION 300, SUBDEVICE 310, SUBNETWORK 320.
        /// </summary>
        SUBSTATION = REGION + 50,		//(functional)

        VOLTAGELEVEL = SUBSTATION + 10,		//(functional) V
        BAY = VOLTAGELEVEL + 10,		//(functional)
        CONNODE = BAY + 10,			//(functional)
        DEVICE = CONNODE + 10,		//(functional, product) D
        CONNECTION = DEVICE + 10,		//(functional, product) C
		SUBDEVICE = CONNECTION + 10,	//(functional)
		SUBNETWORK = SUBDEVICE + 10,	//(communication)  SUBNETWORK (object of premium 5)

        /// <summary>
        /// OPCSERVER is 300. GATEWAY and SCALE are offset from OPCSERVER, not from the member
        /// before them: OPCCLIENT 310, GATEWAY 320, SCALE 330.
        /// </summary>
        OPCSERVER = PROJECT + 200,	//(communication) OPC SERVER		Object of premium 5)
        OPCCLIENT = OPCSERVER + 10,	//(communication) OPC CLIENT		Premium 5)
        GATEWAY = OPCSERVER + 20,	//(communication) GATEWAY			Premium 4)
        SCALE = OPCSERVER + 30,		//(communication) SCALE				Premium 5)

        LSG = PROJECT + 280,		//(product) LSG
        RACK = LSG + 10,			//(product) RACK
        /// <summary>
        /// IED is 400 (LSG 380, RACK 390). Its children sit at fixed offsets from it: FUNCTIONGROUP
        /// 403, FUNCTION 406, LN 410, LD 420, PARAMETER 430. Moving IED moves all five.
        /// </summary>
        IED = RACK + 10,			//(product) IED
		FUNCTIONGROUP = IED + 3,	// IEC 61850 functionGroup (product) FUNCTIONGROUP
		FUNCTION = IED + 6,		// IEC 61850 function (product) FUNCTION
		LN = IED + 10,			// IEC 61850 logical node (product) LN
		LD = IED + 20,			// IEC 61850 logical device (product) LD
		PARAMETER = IED + 30,		// Function parameter (product) PARAMETER
                
		/// <summary>
		/// DO is 500 and DA is 505. EVENT is PROJECT + 500 = 600.
		/// </summary>
		DO = PROJECT + 400,		// IEC 61850 data object (communication) DO
        DA = DO + 5,			// IEC 61850 data attribute (communication) DA
        DATASET = PROJECT + 450,	// IEC 61850 ObjectModel DataSet (communication) DATASET
        REPORTCONTROL = PROJECT + 460,	// ObjectModel ReportControl (communication) REPORTCONTROL
        TRIGGEROPTION = PROJECT + 465,	// Not used (communication)
        OPTIONFIELDS = PROJECT + 470,	// Not used (communication)
        REPORTENABLED = PROJECT + 475,	// (0..1) element Enabled (communication)
		REPORTCLIENT = PROJECT + 480,	// (0..n) client attributes (communication) REPORT_CLIENT

        EVENT = PROJECT + 500,	// (product) EVENT

        /// <summary>
        /// The two template holders are 666 and 667.
        /// </summary>
        SERVERDATATYPETEMPLATES = PROJECT + 566, // an object for storing the DataTypeTemplate
        DONGLEDATATYPETEMPLATES = PROJECT + 567, // an object for storing the DataTypeTemplate

        EVENTCATEGORYSIMPLE = PROJECT + 600,		// base? (product)
        EVENTCATEGORYCONDITION = PROJECT + 605,	// base? (product)
        EVENTCLASSLEVEL = PROJECT + 610,	// (product)
        EVENTCLASSDISCRETE = PROJECT + 615,	// (product)
        EVENTCLASSQUALITYTEXTS = PROJECT + 620,
        EVENTCLASSDEVCONNSTATUS = PROJECT + 635,
        CMDEVENTBINSTEPPOS = PROJECT + 640,
        CMDEVENTDO = PROJECT + 645,
        CMDEVENTONOFF = PROJECT + 650,
        CMDEVENTSBO = PROJECT + 655,


        POWERTRANSFORMER = PROJECT + 660,

        TRANSFORMERWINDING = PROJECT + 665,

        TERMINAL = PROJECT + 670,

        SUBEQUIPMENT = PROJECT + 675,

        TAPCHANGER = PROJECT + 680,

        GENERALEQUIPMENT = PROJECT + 685,

        CONDUCTINGEQUIPMENT = PROJECT + 690,

        CONNECTIVITYNODE = PROJECT + 695,

        //(all except communication)
        GENERIC = PROJECT + 900,

        PCMUSER = GENERIC + 1,
    
        MAINAPPLICATION = GENERIC + 10,   // (base) PCM600 main application

        APPLICATIONCONFIGURATION = GENERIC + 20,  // (product) PCM600 application configuration

        IEDCONFIGURATION = GENERIC + 30,   // (product) PCM600 IED configuration
        HWCONFIGURATION = GENERIC + 35,
        HARDWAREMODULE = GENERIC + 40,    // (product) PCM600 hardware module
        IEDGROUP = GENERIC + 45,           // (product) PCM600 ied group

        /// <summary>
        /// These are aliases that share values with GENERIC, HARDWAREMODULE and MAINAPPLICATION.
        /// Parsing either name gives the same value, and ToString on that value may return either
        /// name.
        /// </summary>
        GenericFunction = GENERIC,
        IEC61850HardwareModule = HARDWAREMODULE,
        IEC61850MainApplication = MAINAPPLICATION
    }
}
