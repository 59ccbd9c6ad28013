using NORBETOR.Mining.RockMechanics.Domain.Models;
using System.Collections.Generic;

namespace NORBETOR.Mining.RockMechanics.WPF.Services
{
    /// <summary>
    /// The project files opened or saved lately, newest first.
    /// </summary>
    public interface IRecentProjects
    {
        IList<RecentProject> GetRecentProjects();

        void AddToRecentProjects(RecentProject project);

        void RemoveFromRecentProjects(string location);
    }
}
