/*
 * Contract for reading purchase data: sales headers and their lines by document type and number,
 * company-level headers, and sales orders. It also reads credit limits and their updated form,
 * discounts, the fiscal year starting date, cumulative and specific discounts.
 */
using ObroTra.Models;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace ObroTra.Interfaces
{
    public interface IPurchaseService
    {
        Task<ObservableCollection<SalesHeader>> GetCurrentSalesHeaderAsync();

        Task<ObservableCollection<SalesLine>> GetCurrentSalesLinesAsync(string documentType, string documentNo);

        Task<ObservableCollection<SalesHeader>> GetCurrentSalesHeaderCompanyAsync();

        Task<ObservableCollection<SalesHeader>> GetCurrentSalesOrderAsync();

        Task<Credit> GetCurrentCreditLimitAsync();

        Task<CreditUpdated> GetCurrentCreditUpdatedLimitAsync();

        Task<Discount> GetCurrentDiscountsAsync();

        /// <summary>
        /// Returns a DateTime rather than a record, unlike the other members.
        /// </summary>
        Task<DateTime> GetFiscalYearStartingDate();
        Task<CumulativeDiscount> GetDiscountValue();

        Task<List<SpecificDiscount>> GetSpecificDiscount();
    }
}
