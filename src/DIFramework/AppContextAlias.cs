/*
 * System.AppContext shares the name of DIFramework.AppContext, and the game's files import both
 * System and DIFramework. The alias makes the plain name AppContext mean the game's context.
 */
global using AppContext = DIFramework.AppContext;
