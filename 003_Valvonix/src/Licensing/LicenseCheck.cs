/*
 * Decides once, when LicenseCheck is first touched, whether the library runs in trial mode. The
 * static constructor initializes AppInfo, then passes the configured license token, product code,
 * a fixed build date, package name and platform to LicenseValidator.IsLicensed. The validator
 * checks the token as a signed JWT, turns its claims into a LicenseClaims object through
 * ReadClaims, and rejects it if the app, product, build date or platform does not match. Any
 * rejection leaves IsTrialMode true and prints the trial notice.
 */
using System;
using System.Collections.Generic;
using System.IdentityModel.Tokens.Jwt;
using System.Linq;
using System.Diagnostics.CodeAnalysis;
using Microsoft.IdentityModel.Tokens;
using Valvonix.WheelPickerCore;

namespace Licensing
{
    [SuppressMessage("ReSharper", "PossibleNullReferenceException")]
    [SuppressMessage("ReSharper", "ConvertClosureToMethodGroup")]
    internal static class LicenseCheck
    {
        private const string ProductCode = "wheelpicker";

        /// <summary>
        /// Set only by the static constructor; true whenever no matching valid license was found,
        /// including a null or unreadable token.
        /// </summary>
        public static bool IsTrialMode { get; private set; }

        /// <summary>
        /// Runs once, on first access, so Config.License must be set before anything reads
        /// IsTrialMode; changing the license afterwards has no effect on the result.
        /// </summary>
        static LicenseCheck()
        {
            // Has to come first, because the package name and platform passed below are null until
            // Initialize runs.
            AppInfo.Initialize();
            var validator = new LicenseValidator();
            IsTrialMode = !validator.IsLicensed(AppInfo.License, ProductCode, Timestamps.FixedDate, AppInfo.PackageName, AppInfo.Platform);
            if (IsTrialMode)
                Console.WriteLine(AppInfo.TrialMessage);
        }

        /// <summary>
        /// Holds the values taken from a validated token; each list collects every value of a claim
        /// that may repeat.
        /// </summary>
        private class LicenseClaims
        {
            public Guid LicenseId { get; set; }
            public List<string> Products { get; set; }
            public DateTimeOffset SupportExpiry { get; set; }
            public List<string> AppIds { get; set; }
            public List<string> Platforms { get; set; }
        }

        private class LicenseValidator
        {
            public const string AuthorityUrl = "https://licensing.example/authority";
            public const string LicensesUrl = AuthorityUrl + "/licenses";

            public const string ClaimsNamespace = "https://schemas.licensing.example/2020/05/claims/";
            public const string MaxBuildDateClaim = ClaimsNamespace + "MaxBuildDateClaim";
            public const string ProductCodeClaim = ClaimsNamespace + "ProductCodeClaim";
            public const string OsClaim          = ClaimsNamespace + "OsClaim";
            public const string AppIdClaim       = ClaimsNamespace + "AppIdClaim";

            private const string TokenSigningPublicKey = "{\"Alg\":\"HS512\",\"E\":\"AQAB\",\"KeyId\":\"valvonixsig\",\"Kid\":\"valvonixsig\",\"Kty\":\"RSA\",\"N\":\"v2nEgelkr6Eqf11HNpxHf5lVWdljbi4pMA_3erduoZ2s-BYLynDrCbPEq6PcW3ulAtYSkIXjbbO-Sjr_BABLUsob2wxA9LOQwGhO0ia40SYYzODdFQns_hHoEqbbMZgOVEe5duIcpxrUSO_tL-97LICqBxH6gkgLcHrb6fYpWb3USMbx0U9ylMaaqbo-15K-wKKERzHeGByv1VVwUeTPrf0pSqCHxCqgEDdHj3He6gABzDKGqewJLnVrdCsx94klvP4jQxZr0ckRT7RO1ioyd1VsoBX7-bDxrlawzVBS9km-rSgBNK4a1GRFPQ4b5sEfscb15bHx8H-hkWGx_HY8ZQ\",\"Use\":\"sig\",\"KeySize\":2048,\"HasPrivateKey\":false}";

            /// <summary>
            /// Built once per validator and reused for every token it checks.
            /// </summary>
            private readonly TokenValidationParameters _validationParameters;

            public LicenseValidator()
            {
                var issuerSigningKey = new JsonWebKey(TokenSigningPublicKey);

                // Signature, issuer, audience, token type and lifetime must all pass; expiry and
                // not-before times may be off by up to 60 seconds.
                _validationParameters = new TokenValidationParameters
                {
                    IssuerSigningKey = issuerSigningKey,

                    ValidAudience = LicensesUrl,
                    ValidIssuer = AuthorityUrl,
                    ValidTypes = new[] { "JWT" },

                    RequireSignedTokens = true,
                    ValidateIssuerSigningKey = true,
                    ValidateIssuer = true,
                    ValidateAudience = true,
                    ValidateLifetime = true,

                    ClockSkew = TimeSpan.FromSeconds(60)
                };
            }

            /// <summary>
            /// Returns null on any failure, not only a bad token: a name that is not a GUID, a
            /// missing build-date claim or an unparseable date all throw inside the try and end in
            /// the catch.
            /// </summary>
            public LicenseClaims ReadClaims(string tokenStr)
            {
                var tokenHandler = new JwtSecurityTokenHandler();
                try
                {
                    // The validated-token out value is not used; only the returned claims
                    // principal is read.
                    var principal = tokenHandler.ValidateToken(tokenStr, _validationParameters, out var df);
                    var res = new LicenseClaims
                    {
                        AppIds    = principal.FindAll(AppIdClaim).Select(claim => claim.Value).ToList(),
                        Products  = principal.FindAll(ProductCodeClaim).Select(claim => claim.Value).ToList(),
                        Platforms = principal.FindAll(OsClaim).Select(claim => claim.Value).ToList(),

                        LicenseId = Guid.Parse(principal.Identity.Name),

                        SupportExpiry = DateTimeOffset.Parse(principal.FindFirst(MaxBuildDateClaim).Value),
                    };

                    return res;

                }
                catch
                {
                    return null;
                }

            }

            /// <summary>
            /// Checks run in a fixed order and stop at the first mismatch: app id, product code,
            /// build date, then platform. Each of these rejections prints one error line, while a
            /// token that fails ReadClaims returns false silently.
            /// </summary>
            public bool IsLicensed(string token, string productCode, DateTimeOffset buildDate, string appId, string platform)
            {
                var decoded = ReadClaims(token);
                if (decoded == null)
                    return false;

                // List.Contains compares exact, case-sensitive strings against every app id claim
                // in the token.
                if (!decoded.AppIds.Contains(appId))
                {
                    Console.WriteLine($"{AppInfo.ProductName} ERROR: a license was found but for another app. Generate a new license for app {appId}");
                    return false;
                }

                if (!decoded.Products.Contains(productCode))
                {
                    Console.WriteLine($"{{ProductName}} ERROR: a license was found but for another valvonix product");
                    return false;
                }
                // Only a strictly later build date fails; a build date equal to SupportExpiry
                // still passes.
                if (buildDate > decoded.SupportExpiry)
                {
                    Console.WriteLine($"{{ProductName}} ERROR: a license was found for this product, but the support has expired");
                    return false;
                }

                if (!decoded.Platforms.Contains(platform))
                {
                    Console.WriteLine($"{AppInfo.ProductName} ERROR: a license was found for this product, but does not include this platform ({platform})");
                    return false;
                }

                return true;
            }
        }

    }
}
