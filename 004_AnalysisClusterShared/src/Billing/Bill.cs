namespace AnalysisCluster.Shared.Billing
{
    /// <summary>
    /// One billing record tying a user's jobs to a server, its pricing and its paid-up window.
    /// </summary>
    public class Bill
    {
        // Basic Information
        public Guid Id { get; set; } = Guid.NewGuid();
        public string Username { get; set; } = string.Empty;
        public List<Guid> JobIds { get; set; } = new();
        public string ServerId { get; set; } = string.Empty;
        
        // Pricing & Resources
        public int Cores { get; set; }
        public BillingInterval BillingInterval { get; set; }
        public decimal DucatsPerUnit { get; set; }
        public int UnitMinutes { get; set; }
        
        // Status & Lifecycle
        public BillingStatus BillingStatus { get; set; }
        public DateTime Created { get; set; } = DateTime.UtcNow;
        /// <summary>
        /// Jobs may be attached to this bill only before this time.
        /// </summary>
        public DateTime CanAddUntil { get; set; }  // Grace period for adding jobs
        /// <summary>
        /// The bill is paid up to this time; running past it needs a further payment.
        /// </summary>
        public DateTime PaidUntil { get; set; }    // When payment expires
        public DateTime? FinishedAt { get; set; }
        
        // Payment & Billing Configuration
        public int PaymentMinutesCycle { get; set; }
        public bool PremiumJob { get; set; }    
        public Guid? TeamId { get; set; }
        public Guid? PlanId { get; set; }
        
        // Transactions
        public List<Guid> TransactionIds { get; set; } = new();
    }

    public static class BillingIntervalExtensions
    {
        /// <summary>
        /// Converts an interval to minutes, e.g. HOUR gives 60, Daily 1440. Any other value
        /// throws ArgumentException.
        /// </summary>
        public static int ToMinutes(this BillingInterval interval)
        {
            return interval switch
            {
                BillingInterval.MINUTE => 1,
                BillingInterval.HOUR => 60,
                BillingInterval.Daily => 1440,
                _ => throw new ArgumentException("Unknown BillingInterval")
            };
        }
    }
}
