/*
 * Password is write-only, and Initialize and Convert each return a bool.
 */
using System;

namespace DRAVEVIO.PCM.PCMInterfaces
{
    public interface IPCMProjectConverter
    {
        string Password { set;}
        bool Initialize(string projectName, string serverName);
        bool Convert();
    }
}
