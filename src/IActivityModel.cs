/*
 * Settable description of one activity-list entry, the kind IDataModel.GetActivities returns. Its
 * schedule, its required subsystems and its type-specific data are all kept as plain strings and
 * are not parsed here.
 */
using System;

namespace DRALAREN.Guide.Common
{
    public interface IActivityModel
    {
        string ActivitySchedule { get; set; }

        string ActivityType { get; set; }

        string ActivityTypeData { get; set; }

        string Description { get; set; }

        bool Enabled { get; set; }

        DateTime LastRunDate { get; set; }

        string Name { get; set; }

        string SubsystemsRequired { get; set; }

        string VideoFileName { get; set; }
    }
}
