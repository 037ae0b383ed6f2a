/*
 * None is 0, so a default Direction is neither horizontal nor vertical.
 */
namespace CrossChallenge {
    public enum Direction { None, Horizontal, Vertical, }
}
