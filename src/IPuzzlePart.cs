/*
 * Marks a part of a puzzle: a part passes itself to its Puzzle's OnUpdate when it changes.
 */
public interface IPuzzlePart {
}
