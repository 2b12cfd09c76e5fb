using System.ComponentModel.DataAnnotations;

namespace RenneVel.GeneralLedger.Web.Pages.GeneralLedger.FixedAssets;

/// <summary>What the edit modal posts; the category select posts its chosen id as text.</summary>
public class FixedAssetEditViewModel
{
    public Guid Id { get; set; }

    [Required]
    [StringLength(200)]
    public string Name { get; set; }

    public Guid AssetCategoryId { get; set; }

    public string SelectedAssetCategoryId { get; set; }

    public string Description { get; set; }

    public Guid GetSelectedAssetCategoryId() =>
        Guid.TryParse(SelectedAssetCategoryId, out var id) ? id : AssetCategoryId;
}

/// <summary>What the dispose modal posts; the proceeds account select posts its chosen id as text.</summary>
public class FixedAssetDisposeViewModel
{
    public Guid Id { get; set; }
    public string AssetNumber { get; set; }
    public string Name { get; set; }
    public decimal NetBookValue { get; set; }

    [Required]
    public DateTime DisposalDate { get; set; }

    [Range(0, double.MaxValue)]
    public decimal Proceeds { get; set; }

    public string SelectedAccountId { get; set; }

    public string Notes { get; set; }

    public Guid? GetSelectedAccountId() =>
        Guid.TryParse(SelectedAccountId, out var id) ? id : null;
}
