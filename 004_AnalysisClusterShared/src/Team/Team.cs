namespace AnalysisCluster.Shared.Team;

/// <summary>
///     Database model for teams represented by class <see cref="Team" />.
/// </summary>
public class TeamMembership
{
    /// <summary>
    ///     Get and set the ID of the team.
    /// </summary>
    public Guid TeamId { get; set; }

    /// <summary>
    ///     Get and set the name of the team.
    /// </summary>
    public string TeamName { get; set; } = string.Empty;

    /// <summary>
    ///     Get or set the plan ID of the team owner.
    /// </summary>
    public Guid PlanId { get; set; }
}

/// <summary>
///     Store information about a given team.
/// </summary>
public class Team
{
    /// <summary>
    ///     Get or set the team ID.
    /// </summary>
    public Guid Id { get; set; } = Guid.NewGuid();

    /// <summary>
    ///     Get or set the team name.
    /// </summary>
    public string Name { get; set; } = string.Empty;

    /// <summary>
    ///     Get or set the plan ID of a given team.
    /// </summary>
    public Guid PlanId { get; set; }

    /// <summary>
    ///     Get or set the given team status.
    ///     <seealso cref="TeamStatus" />
    /// </summary>
    public TeamStatus Status { get; set; }

    /// <summary>
    ///     Get or set the maximum number of team members.
    /// </summary>
    public int MaxMembers { get; set; }

    /// <summary>
    ///     Get or set a list of member who are part of the team.
    /// </summary>
    public List<string> Members { get; set; } = [];

    /// <summary>
    ///     Get the team creation date.
    /// </summary>
    public DateTime CreatedAt { get; set; } = DateTime.UtcNow;

    /// <summary>
    ///     Get or set the date where the team was activated (e.g. paid).
    /// </summary>
    public DateTime ActiveFrom { get; set; }

    /// <summary>
    ///     Get a set a date until when the team is paid.
    /// </summary>
    public DateTime ActiveUntil { get; set; }

    /// <summary>
    ///     Get or set when the team was last updated.
    /// </summary>
    public DateTime? UpdatedAt { get; set; }
}
