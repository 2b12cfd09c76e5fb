// Stand-in for the DTO base types of ABP's application contracts package, which no registry serves here.
namespace Volo.Abp.Application.Dtos;

public class PagedResultRequestDto
{
    public int MaxResultCount { get; set; } = 10;
    public int SkipCount { get; set; }
}

public class PagedResultDto<T>
{
    public PagedResultDto() { }
    public PagedResultDto(long totalCount, IReadOnlyList<T> items) { TotalCount = totalCount; Items = items; }
    public long TotalCount { get; set; }
    public IReadOnlyList<T> Items { get; set; } = [];
}
