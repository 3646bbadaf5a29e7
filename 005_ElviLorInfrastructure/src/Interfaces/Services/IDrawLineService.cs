/*
 * Service contract returning a List of LineInfo entries through GetAll.
 */
using System.Collections.Generic;

namespace ElviLor.Infrastructure.Interfaces.Services
{
    public interface IDrawLineService
    {
        List<LineInfo> GetAll();
    }
}
