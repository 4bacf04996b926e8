// Plugin bundle of the mini-game package: the package loads the Unity plugin through the plugins
// entry of game.json ("UnityPlugin"); this bundle adds nothing of its own.
module.exports = {};
