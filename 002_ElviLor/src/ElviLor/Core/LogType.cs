/*
 * Names log kinds; Both is listed first, so it is the default value zero.
 */
using System.Reflection;
 
namespace ElviLor.Core
{
    [Obfuscation(Exclude = true)]
    public enum LogType
    {
        Both,
        DotNet,
        Native
    }
}
