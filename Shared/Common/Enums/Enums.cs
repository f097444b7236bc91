/*
 * Lists the application kinds and the two runtime environments, development and production.
 */
namespace Shared.Common.Enums;

public enum ApplicationType
{
    Backoffice,
    BarnEntry,
    PrintServer,
    Server
}

public enum RuntimeEnvironment
{
    Development,
    Production
}
