/*
 * Manages fixed asset categories and fixed assets, and turns each change that moves value into a
 * journal through IJournalPostingService. Category writes check the chosen accounts and the code
 * before copying the input onto the entity. Asset creation and CSV import both build unsaved
 * assets with NewAssetAsync and pass them to PostAcquisitionAsync. That method adds the assets to
 * the context before posting, so the posting service's save on the shared context writes the
 * assets and the journal together. Reclassification and disposal post through PostAsync, which
 * maps signed amounts to debits and credits, and then save the asset's new state.
 * RunDepreciationAsync accrues whole months for each active asset and posts one journal per branch
 * inside a transaction.
 */
using AbpExt.BranchAuthority.Abstractions;
using Microsoft.EntityFrameworkCore;
using RenneVel.GeneralLedger.EntityFrameworkCore;
using RenneVel.GeneralLedger.Journals;
using Volo.Abp.Application.Dtos;
using Volo.Abp.DependencyInjection;

namespace RenneVel.GeneralLedger.FixedAssets;

/// <summary>
/// Category reads and writes; CreateAsync and UpdateAsync share ApplyAsync, so both run the same
/// checks before anything is saved.
/// </summary>
public class FixedAssetCategoriesAppService(GeneralLedgerDbContext db) : IFixedAssetCategoriesAppService, ITransientDependency
{
    public async Task<PagedResultDto<FixedAssetCategoryDto>> GetListAsync(FixedAssetCategoryGetListInput input)
    {
        // Loads every category and filters and sorts in memory. The total is counted after the
        // ActiveOnly filter and before paging, so 25 matching categories with SkipCount 20 and
        // MaxResultCount 10 give a total of 25 and 5 items.
        var categories = (await db.FixedAssetCategories.ToListAsync()).Where(c => !input.ActiveOnly || c.IsActive).OrderBy(c => c.Code).ToList();
        return new PagedResultDto<FixedAssetCategoryDto>(categories.Count, categories.Skip(input.SkipCount).Take(input.MaxResultCount).Select(c => new FixedAssetCategoryDto
        {
            Id = c.Id, Code = c.Code, Name = c.Name, AssetAccountId = c.AssetAccountId, AccumulatedDepreciationAccountId = c.AccumulatedDepreciationAccountId,
            DepreciationExpenseAccountId = c.DepreciationExpenseAccountId, UsefulLifeMonths = c.UsefulLifeMonths, IsActive = c.IsActive
        }).ToList());
    }

    public async Task<FixedAssetCategoryDto> CreateAsync(FixedAssetCategoryDto input)
    {
        // The Id is set before ApplyAsync runs, so its uniqueness check, which excludes this Id,
        // can't match the new category itself.
        var category = new FixedAssetCategory { Id = Guid.NewGuid() };
        await ApplyAsync(category, input);
        db.FixedAssetCategories.Add(category);
        await db.SaveChangesAsync();
        // The returned DTO is the caller's input with only its Id filled in.
        input.Id = category.Id;
        return input;
    }

    public async Task UpdateAsync(Guid id, FixedAssetCategoryDto input)
    {
        // An unknown id throws at once, and a failed check in ApplyAsync throws before
        // SaveChangesAsync, so nothing changes in either case.
        await ApplyAsync(await db.FixedAssetCategories.FindAsync(id) ?? throw new GeneralLedgerException("The fixed asset category does not exist."), input);
        await db.SaveChangesAsync();
    }

    private async Task ApplyAsync(FixedAssetCategory category, FixedAssetCategoryDto input)
    {
        if (string.IsNullOrWhiteSpace(input.Code) || string.IsNullOrWhiteSpace(input.Name))
        {
            throw new GeneralLedgerException("A fixed asset category needs a code and a name.");
        }
        Guid?[] accounts = [input.AssetAccountId, input.AccumulatedDepreciationAccountId, input.DepreciationExpenseAccountId];
        // All three accounts must be chosen and must exist. Comparing the number found with the
        // distinct count lets one account fill several roles: the same id used as both asset and
        // expense account gives two distinct ids, and both must be found.
        if (accounts.Any(a => a == null) || await db.Accounts.CountAsync(a => accounts.Contains(a.Id)) != accounts.Distinct().Count())
        {
            throw new GeneralLedgerException("Choose the asset, accumulated depreciation and depreciation expense accounts.");
        }
        if (input.UsefulLifeMonths <= 0)
        {
            throw new GeneralLedgerException("The useful life must be at least one month.");
        }
        // Codes are stored trimmed, so the uniqueness check uses the trimmed value.
        var code = input.Code.Trim();
        // Only other categories are compared, so an update can keep its own code. Every check
        // comes before the tuple assignment below, so a rejected input leaves the tracked entity
        // untouched.
        if (await db.FixedAssetCategories.AnyAsync(c => c.Code == code && c.Id != category.Id))
        {
            throw new GeneralLedgerException($"The code {code} is already used.");
        }
        (category.Code, category.Name, category.AssetAccountId, category.AccumulatedDepreciationAccountId, category.DepreciationExpenseAccountId, category.UsefulLifeMonths, category.IsActive) =
            (code, input.Name.Trim(), input.AssetAccountId.Value, input.AccumulatedDepreciationAccountId.Value, input.DepreciationExpenseAccountId.Value, input.UsefulLifeMonths, input.IsActive);
    }
}

/// <summary>Fixed assets: acquisition, straight-line depreciation by whole months, and disposal, each posted as a journal.</summary>
public class FixedAssetsAppService(GeneralLedgerDbContext db, IJournalPostingService posting, ICurrentAuthorityBranch branch) : IFixedAssetsAppService, ITransientDependency
{
    public async Task<FixedAssetDto> GetAsync(Guid id)
    {
        var asset = await db.FixedAssets.FindAsync(id);
        // Returns null rather than throwing when no asset has the id.
        return asset == null ? null : ToDto(asset);
    }

    /// <summary>
    /// Loads every asset and filters in memory. Code matches a case-insensitive substring of the
    /// asset number, Name matches the name, and a null category or status turns that filter off.
    /// </summary>
    public async Task<List<FixedAssetDto>> GetListAsync(FixedAssetFilterInput input) =>
        (await db.FixedAssets.ToListAsync())
            .Where(a => Matches(a.AssetNumber, input.Code) && Matches(a.Name, input.Name) && (input.AssetCategoryId == null || a.AssetCategoryId == input.AssetCategoryId)
                && (input.Status == null || a.Status == input.Status))
            .OrderBy(a => a.AssetNumber).Select(ToDto).ToList();

    public async Task<FixedAssetDto> CreateAsync(FixedAssetCreateDto input)
    {
        // The paying account is checked here because NewAssetAsync doesn't take it. Later, the
        // posting service rejects it if it doesn't exist or isn't an active leaf account.
        if (input.PaidFromAccountId == null)
        {
            throw new GeneralLedgerException("Choose the account that paid for the asset.");
        }
        // The asset is not yet tracked; PostAcquisitionAsync adds it to the context, so no
        // SaveChangesAsync follows here.
        var asset = await NewAssetAsync(input.AssetNumber, input.Name, input.AssetCategoryId, input.AcquisitionDate, input.Cost);
        asset.Description = input.Description;
        await PostAcquisitionAsync([asset], input.PaidFromAccountId.Value);
        return ToDto(asset);
    }

    public async Task<FixedAssetDto> UpdateAsync(Guid id, FixedAssetUpdateDto input)
    {
        var asset = await db.FixedAssets.FindAsync(id) ?? throw new GeneralLedgerException("The fixed asset does not exist.");
        if (string.IsNullOrWhiteSpace(input.Name))
        {
            throw new GeneralLedgerException("A fixed asset needs a name.");
        }
        // Only a change of category can post a journal; a change of name or description is just
        // saved.
        if (input.AssetCategoryId != asset.AssetCategoryId)
        {
            var (from, to) = (await db.FixedAssetCategories.FindAsync(asset.AssetCategoryId), await db.FixedAssetCategories.FindAsync(input.AssetCategoryId));
            if (to == null)
            {
                throw new GeneralLedgerException("Choose the category.");
            }
            // The asset's cost and depreciation move to the new category's accounts.
            if (from.AssetAccountId != to.AssetAccountId || from.AccumulatedDepreciationAccountId != to.AccumulatedDepreciationAccountId)
            {
                // The journal is dated today, or on the acquisition date if that is still ahead.
                // With a cost of 1000 and 300 depreciated, it debits the new asset account 1000
                // and credits the old one 1000, then debits the old accumulated depreciation
                // account 300 and credits the new one 300. A change of the expense account alone
                // posts nothing.
                await PostAsync(asset, "FixedAssetReclassification", asset.AcquisitionDate > DateTime.Today ? asset.AcquisitionDate : DateTime.Today, null,
                    (to.AssetAccountId, asset.Cost), (from.AssetAccountId, -asset.Cost),
                    (from.AccumulatedDepreciationAccountId, asset.AccumulatedDepreciation), (to.AccumulatedDepreciationAccountId, -asset.AccumulatedDepreciation));
            }
            // The new category is saved by the SaveChangesAsync below, after the posting service
            // has already saved the reclassification journal.
            asset.AssetCategoryId = to.Id;
        }
        asset.Name = input.Name.Trim();
        asset.Description = input.Description;
        await db.SaveChangesAsync();
        return ToDto(asset);
    }

    /// <summary>
    /// Both Active and FullyDepreciated assets can be disposed; only a second disposal is refused.
    /// </summary>
    public async Task DisposeAsync(Guid id, FixedAssetDisposeDto input)
    {
        var asset = await db.FixedAssets.FindAsync(id) ?? throw new GeneralLedgerException("The fixed asset does not exist.");
        if (asset.Status == FixedAssetStatus.Disposed)
        {
            throw new GeneralLedgerException($"The fixed asset {asset.AssetNumber} is already disposed.");
        }
        // Missing proceeds count as zero. Zero proceeds need no account, because PostAsync drops
        // the zero-amount line that would carry Guid.Empty.
        var proceeds = input.Proceeds ?? 0;
        if (proceeds < 0 || (proceeds > 0 && input.ProceedsAccountId == null))
        {
            throw new GeneralLedgerException("Choose the account that receives the proceeds.");
        }
        var category = await db.FixedAssetCategories.FindAsync(asset.AssetCategoryId);
        // With a cost of 1000, 600 accumulated and proceeds of 300, the net book value is 400. The
        // journal debits accumulated depreciation 600 and proceeds 300, debits the 100 loss and
        // credits the asset account 1000. Proceeds of 500 make the third amount -100, which is a
        // credit.
        var netBookValue = asset.Cost - asset.AccumulatedDepreciation;
        // A loss (proceeds below net book value) is debited, a gain credited, to the category's depreciation expense account.
        await PostAsync(asset, "FixedAssetDisposal", input.DisposalDate == default ? DateTime.Today : input.DisposalDate.Date, input.Notes,
            (category.AccumulatedDepreciationAccountId, asset.AccumulatedDepreciation), (input.ProceedsAccountId ?? Guid.Empty, proceeds),
            (category.DepreciationExpenseAccountId, netBookValue - proceeds), (category.AssetAccountId, -asset.Cost));
        // The status is written in a second save after the journal's own save; cost and
        // accumulated depreciation keep their values.
        asset.Status = FixedAssetStatus.Disposed;
        await db.SaveChangesAsync();
    }

    /// <summary>
    /// Accrues depreciation in memory for the active assets, then posts it; if no amount is due,
    /// nothing is posted or saved.
    /// </summary>
    public async Task<decimal> RunDepreciationAsync(DateTime asOf)
    {
        var categories = await db.FixedAssetCategories.ToDictionaryAsync(c => c.Id);
        var lines = new List<(Guid? BranchId, JournalLineInput Line)>();
        var total = 0m;
        foreach (var asset in await db.FixedAssets.Where(a => a.Status == FixedAssetStatus.Active).ToListAsync())
        {
            var category = categories[asset.AssetCategoryId];
            // Accrual starts where the last run ended, or at acquisition for an asset never
            // depreciated.
            var from = asset.DepreciatedTo ?? asset.AcquisitionDate;
            // Counts whole months, less one when asOf's day of month is before from's. From day 20
            // of month 1 to day 10 of month 4 of the same year gives 0 * 12 + 4 - 1 - 1 = 2.
            var months = (asOf.Year - from.Year) * 12 + asOf.Month - from.Month - (asOf.Day < from.Day ? 1 : 0);
            // An asOf on or before the last accrual date gives zero or fewer months, so the asset
            // is skipped.
            if (months <= 0)
            {
                continue;
            }
            // Straight line on the whole cost, rounded to cents on each run and capped at the
            // remaining net book value. A cost of 1200 over 36 months for 2 months gives 66.67,
            // but if only 20 is left the amount is 20.
            var amount = Math.Min(Math.Round(asset.Cost * months / category.UsefulLifeMonths, 2), asset.Cost - asset.AccumulatedDepreciation);
            // Advances only by the whole months counted, so the part month before asOf is counted
            // in a later run.
            asset.DepreciatedTo = from.AddMonths(months);
            asset.AccumulatedDepreciation += amount;
            // When accumulated depreciation reaches cost, the asset leaves the Active set, and
            // later runs skip it.
            if (asset.AccumulatedDepreciation == asset.Cost)
            {
                asset.Status = FixedAssetStatus.FullyDepreciated;
            }
            // Each asset adds a debit and credit pair of equal size under its own branch, so every
            // branch group below balances.
            lines.Add((asset.BranchId, new() { AccountId = category.DepreciationExpenseAccountId, Debit = amount }));
            lines.Add((asset.BranchId, new() { AccountId = category.AccumulatedDepreciationAccountId, Credit = amount }));
            total += amount;
        }
        // Throws when no asset produced a positive amount, before anything is posted or saved.
        if (total == 0)
        {
            throw new GeneralLedgerException("No active asset has depreciation due by this date.");
        }
        // One journal per branch: each asset's depreciation posts under the asset's own branch.
        await using var transaction = await db.Database.BeginTransactionAsync();
        // Each branch gets one journal dated asOf, and assets with no branch share the null key.
        // The first posting's save also writes the tracked asset changes, inside the transaction.
        foreach (var group in lines.GroupBy(l => l.BranchId))
        {
            var result = await posting.PostAsync(new JournalInput
            {
                Date = asOf.Date, BranchId = group.Key, Reference = "Depreciation", Source = "FixedAssetDepreciation", Lines = group.Select(l => l.Line).ToList()
            });
            // Throwing leaves the transaction uncommitted, so disposing it rolls back the journals
            // already posted for other branches and the asset updates saved with them.
            if (!result.IsSuccess)
            {
                throw new GeneralLedgerException(result.Message);
            }
        }
        await transaction.CommitAsync();
        return total;
    }

    /// <summary>
    /// Checks every row, records one message per rejected row and posts the accepted rows together;
    /// if the posting is refused, the method throws.
    /// </summary>
    public async Task<FixedAssetImportResultDto> ImportAsync(string csv, Guid? offsetAccountId)
    {
        if (offsetAccountId == null)
        {
            throw new GeneralLedgerException("Choose the account the imported assets are set against.");
        }
        var result = new FixedAssetImportResultDto();
        var assets = new List<FixedAsset>();
        var rows = CsvRows.Read(csv);
        // Rows are numbered from 1, so error messages name each row as a person counts it.
        foreach (var (cells, number) in rows.Select((cells, i) => (cells, i + 1)))
        {
            // A first row of five cells whose last cell isn't a number is taken as a header and
            // skipped. Any later row like that is reported as an error.
            if (number == 1 && cells.Length == 5 && !decimal.TryParse(cells[4], out _))
            {
                continue;
            }
            try
            {
                // Date and cost are parsed with the current culture. A wrong cell count or a value
                // that doesn't parse rejects only this row.
                if (cells.Length != 5 || !DateTime.TryParse(cells[3], out var date) || !decimal.TryParse(cells[4], out var cost))
                {
                    throw new GeneralLedgerException("a row holds asset number, name, category code, acquisition date and cost.");
                }
                // Finds the category by its exact code; NewAssetAsync then requires it to be
                // active.
                var category = await db.FixedAssetCategories.FirstOrDefaultAsync(c => c.Code == cells[2])
                    ?? throw new GeneralLedgerException($"the category {cells[2]} does not exist.");
                // Catches an asset number repeated within the file. The database check in
                // NewAssetAsync can't see these assets because they aren't saved yet.
                if (assets.Any(a => a.AssetNumber == cells[0]))
                {
                    throw new GeneralLedgerException($"the asset number {cells[0]} is already used.");
                }
                assets.Add(await NewAssetAsync(cells[0], cells[1], category.Id, date, cost));
            }
            catch (GeneralLedgerException e)
            {
                // Only a GeneralLedgerException becomes a row message; any other exception ends
                // the import.
                result.Errors.Add($"Row {number}: {e.Message}");
            }
        }
        // When every row fails, nothing is posted and Created is 0.
        if (assets.Count > 0)
        {
            await PostAcquisitionAsync(assets, offsetAccountId.Value);
        }
        result.Created = assets.Count;
        return result;
    }

    /// <summary>
    /// Checks and builds a new asset without adding it to the context; the caller decides when it
    /// is posted.
    /// </summary>
    private async Task<FixedAsset> NewAssetAsync(string number, string name, Guid? categoryId, DateTime date, decimal cost)
    {
        if (string.IsNullOrWhiteSpace(number) || string.IsNullOrWhiteSpace(name))
        {
            throw new GeneralLedgerException("A fixed asset needs an asset number and a name.");
        }
        // A null id, an unknown id and an inactive category all end in the same message.
        var category = categoryId == null ? null : await db.FixedAssetCategories.FindAsync(categoryId.Value);
        if (category == null || !category.IsActive)
        {
            throw new GeneralLedgerException("Choose an active category.");
        }
        if (cost <= 0)
        {
            throw new GeneralLedgerException("The cost must be more than zero.");
        }
        number = number.Trim();
        // Checks only saved assets; the caller checks for repeats within one import.
        if (await db.FixedAssets.AnyAsync(a => a.AssetNumber == number))
        {
            throw new GeneralLedgerException($"The asset number {number} is already used.");
        }
        // A default acquisition date becomes today, and any time of day is dropped. The asset
        // takes the current authority branch, which its later depreciation, reclassification and
        // disposal journals post under.
        return new FixedAsset
        {
            Id = Guid.NewGuid(), AssetNumber = number, Name = name.Trim(), AssetCategoryId = category.Id,
            AcquisitionDate = date == default ? DateTime.Today : date.Date, Cost = cost, BranchId = branch.Id
        };
    }

    /// <summary>Debits each asset's category asset account with its cost and credits the paying account.</summary>
    private async Task PostAcquisitionAsync(List<FixedAsset> assets, Guid creditAccountId)
    {
        // Loads every category once, so each asset's account can be looked up without a query per
        // asset.
        var categories = await db.FixedAssetCategories.ToDictionaryAsync(c => c.Id);
        // If the posting is refused, the service returns before its save, so these added assets
        // are not written.
        db.FixedAssets.AddRange(assets);
        // Posts one journal for all the assets, dated on the latest acquisition date and under the
        // current branch. Two assets costing 500 and 700 give debits of 500 and 700 and one credit
        // of 1200.
        var result = await posting.PostAsync(new JournalInput
        {
            Date = assets.Max(a => a.AcquisitionDate), BranchId = branch.Id, Source = "FixedAssetAcquisition",
            Reference = string.Join(", ", assets.Select(a => a.AssetNumber)),
            Lines = [.. assets.Select(a => new JournalLineInput { AccountId = categories[a.AssetCategoryId].AssetAccountId, Debit = a.Cost }),
                new() { AccountId = creditAccountId, Credit = assets.Sum(a => a.Cost) }]
        });
        if (!result.IsSuccess)
        {
            throw new GeneralLedgerException(result.Message);
        }
    }

    /// <summary>Posts the asset's journal; a positive amount is a debit, a negative one a credit.</summary>
    private async Task PostAsync(FixedAsset asset, string source, DateTime date, string description, params (Guid AccountId, decimal Amount)[] lines)
    {
        // Zero amounts are dropped, and each signed amount fills one side of its line: -250
        // becomes a credit of 250, and 250 becomes a debit of 250.
        var result = await posting.PostAsync(new JournalInput
        {
            Date = date, BranchId = asset.BranchId, Reference = asset.AssetNumber + " " + asset.Name, Description = description, Source = source,
            Lines = lines.Where(l => l.Amount != 0).Select(l => new JournalLineInput { AccountId = l.AccountId, Debit = Math.Max(l.Amount, 0), Credit = Math.Max(-l.Amount, 0) }).ToList()
        });
        if (!result.IsSuccess)
        {
            throw new GeneralLedgerException(result.Message);
        }
    }

    /// <summary>
    /// An empty filter matches everything, and a null value is matched as an empty string.
    /// </summary>
    private static bool Matches(string value, string filter) =>
        string.IsNullOrWhiteSpace(filter) || (value ?? "").Contains(filter.Trim(), StringComparison.OrdinalIgnoreCase);

    /// <summary>
    /// NetBookValue is computed here from cost and accumulated depreciation; it is not stored.
    /// </summary>
    private static FixedAssetDto ToDto(FixedAsset a) => new()
    {
        Id = a.Id, AssetNumber = a.AssetNumber, Name = a.Name, AssetCategoryId = a.AssetCategoryId, Description = a.Description, AcquisitionDate = a.AcquisitionDate,
        Cost = a.Cost, AccumulatedDepreciation = a.AccumulatedDepreciation, NetBookValue = a.Cost - a.AccumulatedDepreciation, Status = a.Status
    };
}
