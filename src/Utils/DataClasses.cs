/*
 * Declares enums for file kinds, opacity steps, run modes, print outcomes, status options, log
 * levels and print coordinate modes.
 */
namespace Utils
{
    public enum ActionFileTypes
    {
        DRL,
        STL,
        obj,
        GCODE,
        PCODE,
        CNC,
        DXF,
        STP,
        STEP,
        TXT,
        HRPROJ,
        PDF,
        JPEG,
        JPG,
        PING,
        HYACT,
        RCP,
        SVG,
        ICESVG
    }

    /// <summary>
    /// Names start with an underscore so they can begin with digits; OpacityModeConverter turns
    /// them into percent text.
    /// </summary>
    public enum OpacityMode
    {
        _100,
        _75,
        _50,
        _25,
        _10
    }

    /// <summary>
    /// Explicit values keep each member's integer fixed even if members are reordered.
    /// </summary>
    public enum OperationMode
    {
        NORMAL = 0,
        SIMULATION_NORMAL = 1,
        SIMULATION_WATER = 2,
        PRINTING = 3
    }


    public enum PRINTSTATUS
    {
        COMPLETED = 0,
        INCOMPLETED = 1,
        ERROR = 2,
        NOTPRINTED = 3
    }

    public enum M9TWOSTATUSTYPE
    {
        Yes,
        No
    }

    public enum M9THREESTATUSTYPE
    {
        Low,
        High,
        None
    }
    public enum LOGTYPE
    {
        ERROR,INFO,WARNING
    }


    public enum PrintMode
    {
        CARTESION,   
        POLAR,       
    }

}
