/*
 * Produces column descriptions as a list of IFiledAttribute, next to a display-member list that
 * has its own load method.
 */
using System.Collections.Generic;

namespace ElviLor.Infrastructure.Interfaces
{
    public interface IDisplayColumnGenerator
    {
        List<string> DisplayMemberList { get; }
        List<IFiledAttribute> GenerateColumns();
        void LoadDisplayMemberList();
    }
}
