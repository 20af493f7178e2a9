/*
 * Turns the signed-in user's bills into one display line each. Every activation starts a single
 * fetch from the bill service for the current username and moves to the UI thread. It then
 * replaces Bills with the Describe lines. Errors go to ReactiveUI's default exception handler, and
 * deactivation disposes the subscription, so a result that arrives later is dropped.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using AnalysisCluster.Shared.Billing;
using ReactiveUI;
using ReactiveUI.SourceGenerators;
using UCIGUI.State;

namespace UCIGUI.ViewModels;

/// <summary>
/// Bills page: the user's bills, loaded each time the page is shown.
/// </summary>
public partial class BillsViewModel : ViewModelBase, IActivatableViewModel
{
    public ViewModelActivator Activator { get; } = new();
    [Reactive] public partial IEnumerable<string> Bills { get; private set; } = [];

    public BillsViewModel(IUserBillService billService, IUserState userState)
    {
        this.WhenActivated(disposables =>
        {
            Observable
                .FromAsync(() => billService.GetUserBills(userState.Username!))
                .ObserveOn(RxApp.MainThreadScheduler)
                .Subscribe(list => Bills = list.Select(Describe).ToList(), RxApp.DefaultExceptionHandler.OnNext)
                .DisposeWith(disposables);
        });
    }

    /// <summary>
    /// One line for a bill, e.g. "2026-12-13 22:05  4 cores  RUNNING  paid 12.00 ducats".
    /// </summary>
    public static string Describe(BillTransactions billTransactions)
    {
        var bill = billTransactions.Bill;
        // Only PAID transactions count, and refunds subtract: a paid 12.00 charge and a paid 2.00
        // refund give 10.00, and a null list gives 0.
        var paid = billTransactions.Transactions?.Where(t => t.Status == TransactionStatus.PAID).Sum(t => t.Type == TransactionType.REFUND ? -t.DucatAmount : t.DucatAmount) ?? 0;
        return bill == null
            ? $"paid {paid:F2} ducats"
            : $"{bill.Created.ToLocalTime():yyyy-MM-dd HH:mm}  {bill.Cores} cores  {bill.BillingStatus}  paid {paid:F2} ducats";
    }
}
