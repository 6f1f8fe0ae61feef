Placeholder for a class of the sample project.
