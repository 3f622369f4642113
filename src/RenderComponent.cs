/*
 * ECS component type in the global namespace with no members.
 */
using SimpleECS;

public class RenderComponent : EntityComponent<RenderComponent>
{
}
