/*
 * Declares the contracts and DTOs of the fixed asset and category services. Their nullable ids and
 * default dates are checked or replaced by FixedAssetsAppService and
 * FixedAssetCategoriesAppService.
 */
using Volo.Abp.Application.Dtos;

namespace RenneVel.GeneralLedger.FixedAssets;

/// <summary>
/// Assets start as Active. A depreciation run moves an asset to FullyDepreciated once its
/// accumulated depreciation reaches cost, and disposal moves an Active or FullyDepreciated asset to
/// Disposed. Only Active assets are depreciated.
/// </summary>
public enum FixedAssetStatus
{
    Active = 1,
    Disposed = 2,
    FullyDepreciated = 3
}

public class FixedAssetDto
{
    public Guid Id { get; set; }
    public string AssetNumber { get; set; }
    public string Name { get; set; }
    public Guid AssetCategoryId { get; set; }
    public string Description { get; set; }
    public DateTime AcquisitionDate { get; set; }
    public decimal Cost { get; set; }
    public decimal AccumulatedDepreciation { get; set; }
    /// <summary>
    /// Cost less accumulated depreciation, computed when the DTO is built.
    /// </summary>
    public decimal NetBookValue { get; set; }
    public FixedAssetStatus Status { get; set; }
}

/// <summary>A new asset, and the account that paid for it (credited by the acquisition journal).</summary>
public class FixedAssetCreateDto
{
    public string AssetNumber { get; set; }
    public string Name { get; set; }
    /// <summary>
    /// Nullable so that a missing choice reaches NewAssetAsync, which rejects it.
    /// </summary>
    public Guid? AssetCategoryId { get; set; }
    public string Description { get; set; }
    /// <summary>
    /// A default value is replaced by today's date.
    /// </summary>
    public DateTime AcquisitionDate { get; set; }
    public decimal Cost { get; set; }
    public Guid? PaidFromAccountId { get; set; }
}

public class FixedAssetFilterInput
{
    /// <summary>
    /// Matched against the asset number.
    /// </summary>
    public string Code { get; set; }
    public string Name { get; set; }
    public Guid? AssetCategoryId { get; set; }
    public FixedAssetStatus? Status { get; set; }
}

public class FixedAssetImportResultDto
{
    public int Created { get; set; }
    /// <summary>
    /// Holds one entry per rejected row, in the form "Row n: message".
    /// </summary>
    public List<string> Errors { get; set; } = [];
}

public class FixedAssetUpdateDto
{
    public string Name { get; set; }
    /// <summary>
    /// An id other than the asset's current one may post a reclassification journal.
    /// </summary>
    public Guid AssetCategoryId { get; set; }
    public string Description { get; set; }
}

public class FixedAssetDisposeDto
{
    /// <summary>
    /// A default value means today.
    /// </summary>
    public DateTime DisposalDate { get; set; }
    public decimal? Proceeds { get; set; }
    /// <summary>
    /// Required only when the proceeds are above zero.
    /// </summary>
    public Guid? ProceedsAccountId { get; set; }
    public string Notes { get; set; }
}

public interface IFixedAssetsAppService
{
    Task<FixedAssetDto> GetAsync(Guid id);
    Task<FixedAssetDto> UpdateAsync(Guid id, FixedAssetUpdateDto input);
    Task DisposeAsync(Guid id, FixedAssetDisposeDto input);
    Task<List<FixedAssetDto>> GetListAsync(FixedAssetFilterInput input);
    Task<FixedAssetDto> CreateAsync(FixedAssetCreateDto input);
    /// <summary>Posts the whole months of depreciation each active asset has not had up to the date; returns the amount posted.</summary>
    Task<decimal> RunDepreciationAsync(DateTime asOf);
    /// <summary>Creates the valid rows of a CSV file (asset number, name, category code, acquisition date, cost) against the offset account.</summary>
    Task<FixedAssetImportResultDto> ImportAsync(string csv, Guid? offsetAccountId);
}

public class FixedAssetCategoryGetListInput : PagedResultRequestDto
{
    /// <summary>
    /// When false, inactive categories are listed too.
    /// </summary>
    public bool ActiveOnly { get; set; }
}

public class FixedAssetCategoryDto
{
    public Guid Id { get; set; }
    public string Code { get; set; }
    public string Name { get; set; }
    /// <summary>
    /// Nullable so ApplyAsync can report an account that wasn't chosen.
    /// </summary>
    public Guid? AssetAccountId { get; set; }
    public Guid? AccumulatedDepreciationAccountId { get; set; }
    public Guid? DepreciationExpenseAccountId { get; set; }
    public int UsefulLifeMonths { get; set; }
    public bool IsActive { get; set; }
}

public interface IFixedAssetCategoriesAppService
{
    Task<PagedResultDto<FixedAssetCategoryDto>> GetListAsync(FixedAssetCategoryGetListInput input);
    Task<FixedAssetCategoryDto> CreateAsync(FixedAssetCategoryDto input);
    Task UpdateAsync(Guid id, FixedAssetCategoryDto input);
}
