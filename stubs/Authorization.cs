// Stand-in for ABP's permission system and for sign-in (Volo.Abp.Authorization and an identity
// server are not served here). The signed-in user holds the permissions named by the setting
// "Permissions:Granted" (comma separated, "*" for all); every policy name is a permission.
using System.Security.Claims;
using System.Text.Encodings.Web;
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Filters;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Volo.Abp.Authorization.Permissions;
using Volo.Abp.DependencyInjection;

namespace Volo.Abp.Authorization.Permissions
{
    public interface IPermissionChecker
    {
        Task<bool> IsGrantedAsync(ClaimsPrincipal principal, string name);
    }

    public class ConfiguredPermissionChecker(IConfiguration configuration) : IPermissionChecker, ITransientDependency
    {
        public Task<bool> IsGrantedAsync(ClaimsPrincipal principal, string name)
        {
            if (principal?.Identity?.IsAuthenticated != true)
            {
                return Task.FromResult(false);
            }
            // In this stub, grants come only from configuration, and a missing setting grants
            // every permission to any signed-in user. ABP instead looks up grants stored for the
            // user, its roles and its client.
            var granted = (configuration["Permissions:Granted"] ?? "*")
                .Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
            return Task.FromResult(granted.Contains("*") || granted.Contains(name));
        }
    }
}

namespace Volo.Abp.Authorization
{
    public class AbpAuthorizationException(string message) : Exception(message);

    public class PermissionRequirement(string permissionName) : IAuthorizationRequirement
    {
        public string PermissionName { get; } = permissionName;
    }

    public class PermissionRequirementHandler(IPermissionChecker permissionChecker) : AuthorizationHandler<PermissionRequirement>
    {
        protected override async Task HandleRequirementAsync(AuthorizationHandlerContext context, PermissionRequirement requirement)
        {
            if (await permissionChecker.IsGrantedAsync(context.User, requirement.PermissionName))
            {
                context.Succeed(requirement);
            }
        }
    }

    /// <summary>Any policy that is not configured by name is the permission of that name.</summary>
    public class PermissionPolicyProvider(IOptions<AuthorizationOptions> options) : DefaultAuthorizationPolicyProvider(options)
    {
        public override async Task<AuthorizationPolicy> GetPolicyAsync(string policyName)
        {
            return await base.GetPolicyAsync(policyName)
                   ?? new AuthorizationPolicyBuilder().RequireAuthenticatedUser()
                       .AddRequirements(new PermissionRequirement(policyName)).Build();
        }
    }

    public class AbpAuthorizationService(
        IAuthorizationPolicyProvider policyProvider,
        IAuthorizationHandlerProvider handlers,
        ILogger<DefaultAuthorizationService> logger,
        IAuthorizationHandlerContextFactory contextFactory,
        IAuthorizationEvaluator evaluator,
        IOptions<AuthorizationOptions> options,
        IHttpContextAccessor httpContextAccessor)
        : DefaultAuthorizationService(policyProvider, handlers, logger, contextFactory, evaluator, options)
    {
        public ClaimsPrincipal CurrentPrincipal => httpContextAccessor.HttpContext?.User ?? new ClaimsPrincipal();
    }

    /// <summary>An AbpAuthorizationException thrown by a page or service becomes a 403.</summary>
    public class AbpAuthorizationExceptionFilter : IExceptionFilter
    {
        public void OnException(ExceptionContext context)
        {
            if (context.Exception is AbpAuthorizationException)
            {
                // In this stub, every such exception becomes a 403, even for a user who is not
                // signed in. ABP's own exception handling answers 401 in that case.
                context.Result = new ObjectResult(new { error = context.Exception.Message }) { StatusCode = 403 };
                context.ExceptionHandled = true;
            }
        }
    }

    /// <summary>Plain sign-in stand-in: every request comes from one signed-in user.</summary>
    public class StandInAuthenticationHandler(IOptionsMonitor<AuthenticationSchemeOptions> options, ILoggerFactory logger, UrlEncoder encoder)
        : AuthenticationHandler<AuthenticationSchemeOptions>(options, logger, encoder)
    {
        public const string SchemeName = "StandIn";

        protected override Task<AuthenticateResult> HandleAuthenticateAsync()
        {
            var identity = new ClaimsIdentity([new Claim(ClaimTypes.Name, "admin"), new Claim(ClaimTypes.NameIdentifier, "admin")], SchemeName);
            return Task.FromResult(AuthenticateResult.Success(new AuthenticationTicket(new ClaimsPrincipal(identity), SchemeName)));
        }
    }
}

namespace Microsoft.AspNetCore.Authorization
{
    public static class AbpAuthorizationServiceExtensions
    {
        public static Task<AuthorizationResult> AuthorizeAsync(this IAuthorizationService authorizationService, string policyName) =>
            authorizationService.AuthorizeAsync(((Volo.Abp.Authorization.AbpAuthorizationService)authorizationService).CurrentPrincipal, policyName);

        public static async Task<bool> IsGrantedAsync(this IAuthorizationService authorizationService, string policyName) =>
            (await authorizationService.AuthorizeAsync(policyName)).Succeeded;
    }
}
