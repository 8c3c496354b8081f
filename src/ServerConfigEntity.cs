/*
 * Plain data holder whose public fields SetConfig in ServerConfigManage copies one by one into the
 * native configuration object.
 */
using System;

public class ServerConfigEntity
{
    public string mac1;
    public string mac2;
    public bool WRWactive;
    public bool IsValid;
    public string SerialNumber;
    public string AllocateNumber;
    public int UserID;
    public int LastUpdate;
    public int RegInfoChange;
    public byte HadRegisted;
    public int License;
    public bool Recorded;
    public int LogoutTime;
    public int LogDays;
    public byte StartUpdHour;
    public byte StartUpdMin;
    public byte EndUpdHour;
    public byte EndUpdMin;
    public int Modules;
    public int Flags;
    public string Code;
    public int ID;
    public string Center;
    public int ListCode;

    /// <summary>
    /// The six string fields start empty instead of null, so each one marshals as a zero-length
    /// string. The numeric and bool fields keep their defaults of zero or false.
    /// </summary>
    public ServerConfigEntity()
    {
        this.AllocateNumber = string.Empty;
        this.SerialNumber = string.Empty;
        this.Center = string.Empty;
        this.Code = string.Empty;
        this.mac1 = string.Empty;
        this.mac2 = string.Empty;
    }
}
