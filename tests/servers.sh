#!/usr/bin/env bash
# Database servers for the tests; filled by the database issue.
true
