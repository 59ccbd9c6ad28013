using Newtonsoft.Json;
using NORBETOR.Mining.RockMechanics.Domain.Models;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace NORBETOR.Mining.RockMechanics.WPF.Services
{
    /// <summary>
    /// Keeps the recent projects across runs as JSON in the user's application-data folder, one
    /// entry per location.
    /// </summary>
    public class RecentProjects : IRecentProjects
    {
        private readonly string _fileName = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "GroundSupportFOS", "RecentProjects.json");

        public IList<RecentProject> GetRecentProjects()
        {
            if (!File.Exists(_fileName))
            {
                return new List<RecentProject>();
            }
            return JsonConvert.DeserializeObject<List<RecentProject>>(File.ReadAllText(_fileName)) ?? new List<RecentProject>();
        }

        /// <summary>
        /// Puts the project at the top, in place of any earlier entry for its location.
        /// </summary>
        public void AddToRecentProjects(RecentProject project)
        {
            var projects = Without(project.Location);
            projects.Insert(0, project);
            Save(projects);
        }

        public void RemoveFromRecentProjects(string location)
        {
            Save(Without(location));
        }

        private List<RecentProject> Without(string location)
        {
            return GetRecentProjects().Where(q => !string.Equals(q.Location, location, StringComparison.OrdinalIgnoreCase)).ToList();
        }

        private void Save(IList<RecentProject> projects)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(_fileName));
            File.WriteAllText(_fileName, JsonConvert.SerializeObject(projects));
        }
    }
}
