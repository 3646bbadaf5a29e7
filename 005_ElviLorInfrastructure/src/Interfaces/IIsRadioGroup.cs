/*
 * Exposes a settable RadioGroup string naming the group an object belongs to.
 */
namespace ElviLor.Infrastructure.Interfaces
{ 
    public interface IIsRadioGroup
    {
        string RadioGroup { get; set; }
    }
}
