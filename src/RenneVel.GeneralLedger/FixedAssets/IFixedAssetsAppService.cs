using Volo.Abp.Application.Dtos;

namespace RenneVel.GeneralLedger.FixedAssets;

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
    public decimal NetBookValue { get; set; }
    public FixedAssetStatus Status { get; set; }
}

public class FixedAssetUpdateDto
{
    public string Name { get; set; }
    public Guid AssetCategoryId { get; set; }
    public string Description { get; set; }
}

public class FixedAssetDisposeDto
{
    public DateTime DisposalDate { get; set; }
    public decimal? Proceeds { get; set; }
    public Guid? ProceedsAccountId { get; set; }
    public string Notes { get; set; }
}

public interface IFixedAssetsAppService
{
    Task<FixedAssetDto> GetAsync(Guid id);
    Task<FixedAssetDto> UpdateAsync(Guid id, FixedAssetUpdateDto input);
    Task DisposeAsync(Guid id, FixedAssetDisposeDto input);
}

public class FixedAssetCategoryGetListInput : PagedResultRequestDto
{
    public bool ActiveOnly { get; set; }
}

public class FixedAssetCategoryDto
{
    public Guid Id { get; set; }
    public string Code { get; set; }
    public string Name { get; set; }
    public bool IsActive { get; set; }
}

public interface IFixedAssetCategoriesAppService
{
    Task<PagedResultDto<FixedAssetCategoryDto>> GetListAsync(FixedAssetCategoryGetListInput input);
}
